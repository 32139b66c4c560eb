/*
 * A notification bubble with a header, body text, a type icon and a context image. Setup fills
 * these, loading the icon from Resources by type. PlaySequence then pops the bubble in and out
 * over its duration while easing it toward its feed slot, and finally tells its ancestors it has
 * ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class InformationInstance : NotificationInstance
{
    [SerializeField] RectTransform feedBubble = null;
    [SerializeField] Image notificationTypeImage = null;
    [SerializeField] Image contentContextImage = null;
    [SerializeField] Text header = null;
    [SerializeField] Text content = null;
    public enum NotificationType { Info, Warning, Critical }

    public void Setup(string header, string content, NotificationType type, Sprite context)
    {
        this.header.text = header;
        this.content.text = content;

        // A type with no matching case leaves the icon sprite unchanged.
        switch (type)
        {
            case NotificationType.Info:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/TooltipImage");
                break;
            case NotificationType.Warning:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/AlertImage");
                break;
            case NotificationType.Critical:
                notificationTypeImage.sprite = Resources.Load<Sprite>("UI/NotificationImage");
                break;
        }

        contentContextImage.sprite = context;
    }

    public override IEnumerator PlaySequence(Transform followPoint)
    {
        float startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            // The curve input rises from 0 to 1 over the first popupTime and falls back over the
            // last popupTime. With duration 1.5 and popupTime 0.5: at 0.25 it is 0.5 × 1 = 0.5, at
            // 1.25 it is 1 × 0.5 = 0.5, and between those it is 1.
            float delta = popupCurve.Evaluate(Mathf.Clamp01((Time.time - startTime) / popupTime) * (1 - Mathf.Clamp01((Time.time - startTime - duration + popupTime) / popupTime)));
            feedBubble.localScale = new Vector3(delta, delta, 1);
            // The easing rate grows with distance. At 100 units from the target the factor is (100
            // × 0.03 + 5) × deltaTime = 8 × deltaTime, so far bubbles catch up faster.
            feedBubble.anchoredPosition = new Vector2(feedBubble.anchoredPosition.x, Mathf.Lerp(feedBubble.anchoredPosition.y, feedDisplayTargetY, (Mathf.Abs(feedDisplayTargetY - feedBubble.anchoredPosition.y) * 0.03f + 5) * Time.deltaTime));
            yield return null;
        }

        // The bubble passes itself so the receiver knows which bubble has finished.
        SendMessageUpwards("OnBubbleLifeTimeEnd", this);
        yield break;
    }
}
