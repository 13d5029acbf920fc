/*
 * Steps through page objects one at a time, starting with the first. Next hides the current page
 * and shows the following one, or calls OnFinished once it passes the last page.
 */
using UnityEngine;

public class UIPageSequence : MonoBehaviour {

    int currentIndex;
    public GameObject[] Pages;

    void Awake()
    {
        if (Pages != null && Pages.Length > 0)
        {
            foreach (GameObject go in Pages)
            {
                go.SetActive(false);
            }

            Pages[0].SetActive(true);
        }
    }

    public void SkipTo(int page)
    {
        // Only indices 1 through Length - 1 are accepted, and any other value is ignored.
        if (page < Pages.Length && page > 0)
        {
            Pages[currentIndex].SetActive(false);
            Pages[page].SetActive(true);
            this.currentIndex = page;
        }
    }

    public void Next()
    {
        this.Pages[currentIndex++].SetActive(false);
        if (this.currentIndex < this.Pages.Length){
            this.Pages[currentIndex].SetActive(true);
        }
        else { OnFinished();}
    }

    protected virtual void OnFinished() { }
}
