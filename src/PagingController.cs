/*
 * Steps through a fixed set of page objects with previous and next buttons, keeping one page
 * active at a time. The button handlers swap the active page, and Update hides previous on page 1
 * and next on page 4, once per change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagingController : MonoBehaviour
{
    public Button previousButton;
    public Button nextButton;
    public GameObject[] allImages;

    /// <summary>
    /// One-based page number; allImages[currentImage - 1] is the visible page, so pages 1 to 4 need
    /// at least four entries.
    /// </summary>
    private int currentImage = 1;

    /// <summary>
    /// Starts true so the first frame sets button visibility.
    /// </summary>
    private bool changed = true;

    // Use this for initialization
    void Start()
    {
        currentImage = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (changed)
        {
            changed = false;
            if (currentImage < 2)
            {
                previousButton.gameObject.SetActive(false);
            }
            else
            {
                previousButton.gameObject.SetActive(true);
            }

            if (currentImage > 3)
            {
                nextButton.gameObject.SetActive(false);
            }
            else
            {
                nextButton.gameObject.SetActive(true);
            }
        }
    }

    public void nextImage()
    {
        changed = true;
        allImages[currentImage - 1].SetActive(false);
        currentImage = currentImage + 1;
        allImages[currentImage - 1].SetActive(true);

    }

    public void previousImage()
    {
        changed = true;
        allImages[currentImage - 1].SetActive(false);
        currentImage = currentImage - 1;
        allImages[currentImage - 1].SetActive(true);
    }

}
