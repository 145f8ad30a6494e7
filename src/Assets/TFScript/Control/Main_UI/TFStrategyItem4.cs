/*
 * Shows the strategy texts from the game's XML data one page at a time. Next and Pre buttons step
 * a 1-based page number between 1 and the text count. Each page change scrolls the clipped panel
 * back to its origin and rewrites the content label and the "current/total" page label.
 */
using UnityEngine;

public class TFStrategyItem4 : TFDestroySelf
{
    private int count;
    private int currentPage;
    private UILabel PageLabel;
    public UILabel ContentLabel;
    public UIPanel clipPanel;
    public GameObject dragbox;

    private void Start()
    {
        PageLabel = transform.Find("PageLabel").GetComponent<UILabel>();
        count = TFGameManager.instance.mtfGameXmlData.lsStrategyText.Count;
        currentPage = 1;

        ChangeLabelContent();
    }


    public void ClickChangePage()
    {
        // One handler serves both buttons and tells them apart by the clicked button's name.
        // Clicks past either end are ignored.
        UIButton button = UIButton.current;
        if (button.name == "Next")
        {
            if (currentPage < count)
            {
                currentPage++;
                ChangeLabelContent();
            }
        }
        else if (button.name == "Pre")
        {
            if (currentPage > 1)
            {
                currentPage--;
                ChangeLabelContent();
            }
        }
    }

    private void ChangeLabelContent()
    {
        // Resetting both the offset and the position returns the scroll view to the top of the new
        // text.
        clipPanel.clipOffset = Vector2.zero;
        clipPanel.transform.localPosition = Vector3.zero;

        // currentPage is 1-based, so page 2 reads list index 1 and, with five texts, shows "2/5".
        ContentLabel.text = TFGameManager.instance.mtfGameXmlData.lsStrategyText[currentPage - 1];
        PageLabel.text = currentPage + "/" + count;
    }
}
