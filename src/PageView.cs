using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The level map's scroll view, one page a level: page i is the tile of level i + 1 under content.
/// A drag that ends snaps to the page nearest the middle, and the page brought to the middle is
/// the selected level.
/// </summary>
public class PageView : ScrollRect
{
    protected override void Awake()
    {
        base.Awake();
        Measure();
    }

    /// <summary>
    /// Shares the view's middle and the distance between pages with the tiles, which scale by them.
    /// </summary>
    private void Measure()
    {
        LevelBlock.MidPos = transform.position.x;
        if (content.childCount > 1)
        {
            LevelBlock.Offset = Mathf.Abs(content.GetChild(1).position.x - content.GetChild(0).position.x);
        }
    }

    public void ScrollToPage(int index)
    {
        Measure();
        Transform page = content.GetChild(index);
        Transform holder = content.parent;
        float mid = holder.InverseTransformPoint(transform.position).x;
        float pageX = holder.InverseTransformPoint(page.position).x;
        SetContentAnchoredPosition(new Vector2(content.anchoredPosition.x + mid - pageX, content.anchoredPosition.y));
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_SelectLevel, index + 1);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        int nearest = 0;
        for (int i = 1; i < content.childCount; i++)
        {
            if (Mathf.Abs(content.GetChild(i).position.x - LevelBlock.MidPos)
                < Mathf.Abs(content.GetChild(nearest).position.x - LevelBlock.MidPos))
            {
                nearest = i;
            }
        }
        ScrollToPage(nearest);
    }
}
