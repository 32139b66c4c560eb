/*
 * Builds the balance sheet UI. Each call first destroys the previous category boxes. It then sorts
 * the budget items into categories and, for each category, creates a box with a title and two text
 * columns (names, and amounts coloured by sign), stacking the boxes by a running offset. It
 * finally writes three figures: the sum of all items, current savings, and their combined total.
 * BeginSession stores the session and refreshes the list; closing or clicking outside calls the
 * callback and clears the session.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EconomyOverviewUI : MonoBehaviour
{
    Session session;

    [SerializeField] Text resultText;
    [SerializeField] Text savingsText;
    [SerializeField] Text totalText;
    [SerializeField] RectTransform balanceBox;

    [SerializeField, Range(1, 10)] int fontDetail = 1;
    [SerializeField] Font defaultFontUsed = null;
    [SerializeField] Color defaultOutlineColor = Color.black;
    [SerializeField] Color defaultShadowColor = Color.black;
    [SerializeField] Color defaultFontColor = Color.black;
    [SerializeField] Color neutralResultColor = Color.white;
    [SerializeField] Color positiveResultColor = Color.green;
    [SerializeField] Color negativeResultColor = Color.red;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Each channel is scaled to 0..255, truncated and written as two hex digits, and alpha is
    /// dropped. For example, (1, 0.5, 0) gives 255, 127, 0 and so "ff7f00".
    /// </summary>
    string ColorToHex(Color color)
    {
        return ((int)(color.r * 255)).ToString("x2") + ((int)(color.g * 255)).ToString("x2") + ((int)(color.b * 255)).ToString("x2");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateBalance()
    {
        for (int i = 0; i < balanceBox.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame. DetachChildren therefore empties
            // balanceBox at once, so the new boxes are not mixed with the old ones.
            Destroy(balanceBox.GetChild(i).gameObject);
        }
        balanceBox.DetachChildren();


        // Categories are ordered by key, descending. Items within each category are ordered by
        // timeStamp, ascending, and reduced to name and amount pairs.
        PlayerBalance budget = Player.inst.economy.PlayerBudget;
        (string categoryName, (string name, int amount)[] values)[] categories = budget.budgetItems.OrderByDescending(cat => cat.Key).Select(cat => (cat.Key, cat.Value.OrderBy(val => val.timeStamp).Select(val => (val.name, val.amount)).ToArray())).ToArray();

        int total = 0;
        float yOffset = 0f;
        foreach ((string categoryName, (string name, int amount)[] values) in categories)
        {
            float height = values.Length * (24 + 2) + 18.2853f * (values.Length - 1) + 2;
            string valueStr = string.Empty;
            string nameStr = string.Empty;

            RectTransform box = new GameObject("Category Box - " + categoryName, typeof(RectTransform)).GetComponent<RectTransform>();
            box.parent = balanceBox;
            box.anchorMin = Vector2.zero;
            // The box spans the full width along the bottom edge. Its offsets set its bottom at
            // yOffset and its top at yOffset + height + 30, so the boxes stack upward and the
            // first category sits lowest.
            box.anchorMax = Vector2.right;
            box.pivot = new Vector2(0.5f, 0);
            box.rotation = Quaternion.identity;
            box.localScale = Vector3.one;
            box.anchoredPosition = Vector2.zero;
            box.rect.Set(0, yOffset, 0, height + 30);
            box.offsetMin = Vector2.up * yOffset;
            box.offsetMax = Vector2.up * (height + 30 + yOffset);

            RectTransform title = new GameObject("Category Title", typeof(RectTransform)).GetComponent<RectTransform>();
            title.parent = box;
            title.anchorMin = Vector2.up;
            title.anchorMax = Vector2.one;
            title.pivot = new Vector2(0.5f, 1);
            title.rotation = Quaternion.identity;
            title.localScale = Vector3.one;
            title.anchoredPosition = Vector2.zero;
            title.rect.Set(0, 0, 0, 30);
            // The title is a 30-unit strip across the top of its box.
            title.offsetMin = Vector2.down * 30;
            title.offsetMax = Vector2.zero;

            Text titleText = title.gameObject.AddComponent<Text>();
            titleText.supportRichText = true;
            titleText.fontSize = 18;
            titleText.font = defaultFontUsed;
            titleText.color = defaultFontColor;
            titleText.alignment = TextAnchor.MiddleLeft;
            titleText.lineSpacing = 1.5f;
            titleText.text = categoryName;

            RectTransform nameBox = new GameObject("Item Name Box", typeof(RectTransform)).GetComponent<RectTransform>();
            nameBox.parent = title;
            nameBox.anchorMin = Vector2.zero;
            nameBox.anchorMax = Vector2.zero;
            nameBox.pivot = Vector2.up;
            nameBox.rotation = Quaternion.identity;
            // The box is scaled by 1/fontDetail while its height and font size are multiplied by
            // fontDetail. For example, fontDetail 2 gives font size 48 at half scale, which still
            // looks like 24 but renders with more detail.
            nameBox.localScale = new Vector3(1f / fontDetail, 1f / fontDetail, 1);
            nameBox.anchoredPosition = Vector2.right * 20;
            nameBox.rect.Set(20, 0, 120, height * fontDetail);
            nameBox.offsetMin = new Vector2(20, -height * fontDetail);
            nameBox.offsetMax = new Vector2(140, 0);

            Text nameText = nameBox.gameObject.AddComponent<Text>();
            nameText.supportRichText = true;
            nameText.font = defaultFontUsed;
            nameText.color = defaultFontColor;
            nameText.fontSize = 24 * fontDetail;
            nameText.alignment = TextAnchor.UpperLeft;
            nameText.lineSpacing = 1.5f;
            nameText.horizontalOverflow = HorizontalWrapMode.Overflow;
            nameText.fontStyle = FontStyle.Italic;

            RectTransform valueBox = new GameObject("Item Value Box", typeof(RectTransform)).GetComponent<RectTransform>();
            // The amount column mirrors the name column. It is anchored to the title's
            // bottom-right corner and runs 140 units leftward.
            valueBox.parent = title;
            valueBox.anchorMin = Vector2.right;
            valueBox.anchorMax = Vector2.right;
            valueBox.pivot = Vector2.one;
            valueBox.rotation = Quaternion.identity;
            valueBox.localScale = new Vector3(1f / fontDetail, 1f / fontDetail, 1);
            valueBox.anchoredPosition = Vector2.zero;
            valueBox.rect.Set(0, 0, 120, height * fontDetail);
            valueBox.offsetMin = new Vector2(-140, -height * fontDetail);
            valueBox.offsetMax = new Vector2(0, 0);

            Text valueText = valueBox.gameObject.AddComponent<Text>();
            valueText.supportRichText = true;
            valueText.font = defaultFontUsed;
            valueText.color = defaultFontColor;
            valueText.fontSize = 24 * fontDetail;
            valueText.alignment = TextAnchor.UpperRight;
            valueText.lineSpacing = 1.5f;
            Outline outline = valueBox.gameObject.AddComponent<Outline>();
            outline.effectColor = defaultOutlineColor;
            outline.effectDistance = Vector2.one * 0.1f;
            Shadow shadow = valueBox.gameObject.AddComponent<Shadow>();
            shadow.effectColor = defaultShadowColor;
            shadow.effectDistance = new Vector2(1, -1) * 1.2f;

            foreach ((string name, int amount) in values)
            {
                // A zero amount counts as positive and gets the positive colour.
                Color itemColor = amount < 0 ? negativeResultColor : positiveResultColor;
                nameStr += name + System.Environment.NewLine;
                // Each amount becomes one rich-text line, for example
                // "<color=#ff0000>-20€</color>", so each line keeps its own colour.
                valueStr += "<color=#" + ColorToHex(itemColor) + ">" + amount + "€</color>" + System.Environment.NewLine;
                // total accumulates over every item of every category, not per category.
                total += amount;
            }
            nameText.text = nameStr;
            valueText.text = valueStr;

            yOffset += height + 30;
        }

        Color resultColor = total < 0 ? negativeResultColor : positiveResultColor;
        resultText.text = "<color=#" + ColorToHex(resultColor) + ">" + total + "€</color>";
        // Savings and the combined total use the default font colour unless they are below zero.
        // The result uses the positive colour instead.
        Color savingsColor = Player.inst.economy.money < 0 ? negativeResultColor : defaultFontColor;
        savingsText.text = "<color=#" + ColorToHex(savingsColor) + ">" + Player.inst.economy.money + "€</color>";
        Color totalColor = Player.inst.economy.money + total < 0 ? negativeResultColor : defaultFontColor;
        totalText.text = "<color=#" + ColorToHex(totalColor) + ">" + (Player.inst.economy.money + total) + "€</color>";
    }

    internal void BeginSession(AgentInteractionContext iContext, InteractableRegister register, System.Action onFinished)
    {
        session = new Session { agentContext = iContext, register = register, onFinished = onFinished };
        // The list is rebuilt each time a session begins, so it reflects the current budget.
        UpdateBalance();
    }

    void OnCloseButtonPressed()
    {
        // An active session is required, because the callback is read before the session is
        // cleared.
        session.onFinished();
        session = null;
    }

    void OnClickOutsideUI()
    {
        // Clicking outside the panel closes it in the same way as the close button.
        OnCloseButtonPressed();
    }

    private class Session
    {
        public InteractableRegister register;
        public AgentInteractionContext agentContext;
        public System.Action onFinished;
    }
}
