/*
 * Fades the black start panel out, then waits for a single click on the Earth. The click turns on
 * camera movement toward the planet and starts a timed sequence: it removes the first animator's
 * object, changes the second animator's state, plays the launch button animation, and finally
 * shows the score and timer UI and starts the countdown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartPanelScript : MonoBehaviour
{
    public Image PanelIMG;
    public Animator[] AR;
    public CameraMoves CamMov;
    int Picks;
    public GameObject PointHelp;
    public Security Sec;
    public Animation LaunchButt;
    void Awake()
    {
        StartCoroutine(FadeOut());
    }

    void Update()
    {
        RaycastHit hit;
        // Picks lets the planet pick happen only once.
        if (Input.GetMouseButtonUp(0) && Picks == 0)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit) && hit.collider.name == "Earth")
            {
                Picks++;
                CamMov.enabled = true;
                CamMov.LookTarget = hit.collider.transform;
                CamMov.ActivePointer = true;
                PointHelp.SetActive(true);
                CamMov.PointHelp = PointHelp.GetComponent<PointerHelper>();
                AR[0].SetBool("Start", true);
                StartCoroutine(DESTRUCTOR());
            }
        }
    }
    IEnumerator FadeOut()
    {
        // Each step lowers alpha by 0.02 and waits at least 0.01s, so from alpha 1 it takes about
        // 50 steps. The panel object is destroyed once alpha falls below 0.02.
        for (float i = PanelIMG.color.a; i > 0; i -= 0.02f)
        {
            PanelIMG.color = new Color(0, 0, 0, i);
            if (PanelIMG.color.a < 0.02f)
            {
                Destroy(PanelIMG.gameObject);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator DESTRUCTOR()
    {
        // Steps are 0.28s apart, so step 5 comes about 1.4s after the click.
        for (int i = 0; i <= 5;i++)
        {
            if(i == 2)
            {
                Destroy(AR[0].gameObject);
            }
            if(i == 3)
            {
                AR[1].SetInteger("State", 1);
            }
            if(i == 4)
            {
                LaunchButt.Play("LaunchButtUp");
            }
            if(i == 5)
            {
                Sec.text.gameObject.SetActive(true);
                Sec.Showtime.gameObject.SetActive(true);
                // Timer runs on the Security component, so it keeps running after this component
                // is destroyed on the next line.
                Sec.StartCoroutine(Sec.Timer());
                Destroy(this);
            }
            yield return new WaitForSeconds(0.28f);
        }
       
    }
}
