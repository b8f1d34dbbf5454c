/*
 * One second after Start, fills a progress image with how far the user's point total has moved
 * through the current tier. If the image is not yet active in the hierarchy, it checks again every
 * quarter second and fills once it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExpProgressLine : MonoBehaviour
{
    public GradualImageFiller filler;
    public float fillTime;

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        FillProgressLine();
    }

    public void FillProgressLine()
    {
        if (!filler.gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitTillLineActive());
            return;
        }
        int total = HubUserInfoManager.inst.tierManager.GetTierMax(HubUserInfoManager.inst.userData._levelAchieved);
        int start = 0;
        if (HubUserInfoManager.inst.userData._levelAchieved > 0)
        {
            start = HubUserInfoManager.inst.tierManager.GetTierMax(HubUserInfoManager.inst.userData._levelAchieved - 1);
        }

        float startAngle = 0;
        float endAngle;
        // This is the fraction of the current tier reached; for example, a previous tier max of
        // 100, a current max of 300 and 250 points gives (250-100)/(300-100) = 0.75.
        endAngle = (System.Convert.ToSingle(HubUserInfoManager.inst.userData._pointsTotal) - start)/(total - start);
        filler.Fill(startAngle, endAngle, fillTime);
    }

    public IEnumerator WaitTillLineActive()
    {
        while (!filler.gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.25f);
        }
        FillProgressLine();
    }

    void Update()
    {
    }
}
