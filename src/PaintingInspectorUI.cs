/*
 * Lets the player rename, reprice or trash a painting held in a PaintingContainer. BeginSession
 * fills the fields from the painting's score and marks the true price on the slider. The text and
 * slider handlers write to the score and keep the two price inputs in step. Trash, close and
 * clicking outside call the callback and clear the session.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaintingInspectorUI : MonoBehaviour
{
    Session session;
    [SerializeField] InputField nameText;
    [SerializeField] InputField priceText;
    [SerializeField] Slider priceSlider;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TrashPainting()
    {
        // The painting is taken out of its container before its GameObject is destroyed, so the
        // container no longer holds it.
        Destroy(session.container.TakePainting().gameObject);
        session.onFinished();
        session = null;
    }

    void OnCloseButtonPressed()
    {
        session.onFinished();
        session = null;
    }
    
    void OnNameTextChange()
    {
        session.container.painting.score.name = nameText.text;
    }

    void OnPriceTextChange()
    {
        int newPrice;
        // Text that is not a whole number is ignored, leaving the price and the slider unchanged.
        if (!int.TryParse(priceText.text, out newPrice))
            return;
        session.container.painting.score.price = newPrice;
        // A Slider clamps its value to its range. A typed price beyond the range is stored in
        // full, but the slider shows the limit.
        priceSlider.value = newPrice;
    }

    void OnPriceSliderChange()
    {
        // The cast truncates, so a slider value of 12.7 sets the price to 12. The text is then
        // rewritten to match.
        session.container.painting.score.price = (int)priceSlider.value;
        priceText.text = session.container.painting.score.price.ToString();
    }

    public void BeginSession(AgentInteractionContext context, InteractablePainting caller, System.Action onFinished)
    {
        Debug.Log("Session begun!");
        session = new Session
        {
            agentContext = context,
            painting = caller,
            container = caller.GetComponent<PaintingContainer>(),
            onFinished = onFinished
        };

        nameText.text = session.container.painting.score.name;
        priceText.text = session.container.painting.score.price.ToString();
        priceSlider.value = session.container.painting.score.price;
        // The true price is normalised into 0..1 over the slider range. For example, min 0, max
        // 200 and truePrice 50 give 0.25 for _SweetSpot.
        priceSlider.transform.Find("Background").GetComponent<Image>().material.SetFloat("_SweetSpot", (session.container.painting.score.truePrice - priceSlider.minValue) / (priceSlider.maxValue - priceSlider.minValue));
    }

    void OnClickOutsideUI()
    {
        OnCloseButtonPressed();
    }

    private class Session
    {
        public InteractablePainting painting;
        public PaintingContainer container;
        public AgentInteractionContext agentContext;
        public System.Action onFinished;
    }
}
