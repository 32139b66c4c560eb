/*
 * Holds one customer's mood and taste: a random starting excitement and a MoonSharp Lua script,
 * read from the CES folder under StreamingAssets, that judges paintings. EvaluatePainting passes
 * the painting's PaintingScore to the script's evaluatePainting function and turns the table it
 * returns into a buy decision and a line of dialogue.
 */
using MoonSharp.Interpreter;
using System.IO;

using UnityEngine;

[AddComponentMenu("")]
public class AICustomerPersona : MonoBehaviour
{
    public enum Faction { INDEPENDENT=0, STREET_ART=1, FREELANCE=2 };

    public struct EvaluationResult
    {
        public bool     buying;
        public string   dialogue;
    }
    
    public Faction          faction;
    
    [SerializeField]
    public Sprite           authorImage;
    
    private Script          paintingEvalScript;
    public string           paintEvalScriptName = "StrokePleb.lua";
    
    [Tooltip("Maximum amount of money this customer is able to spend")]
    public int              budget = 20;


    public float        excitement
    {
        get; set;
    }

    void Start()
    {
        excitement = Random.Range(0.8f, 1.4f);
        
        // create scripting evaluation context
        paintingEvalScript = new Script();
        
        Table randomTable = new Table(paintingEvalScript);
        // Exposes Unity's float and int Random.Range to Lua as random.range and random.intrange;
        // the int version excludes its upper bound.
        randomTable["range"] = (System.Func<float, float, float>)UnityEngine.Random.Range;
        randomTable["intrange"] = (System.Func<int, int, int>)UnityEngine.Random.Range;
        paintingEvalScript.Globals["random"] = randomTable;

        paintingEvalScript.DoString(File.ReadAllText(Application.streamingAssetsPath + "/CES/" + paintEvalScriptName));

        // Registering PaintingScore lets it be passed into Lua as userdata; this has to happen
        // before EvaluatePainting calls the script.
        UserData.RegisterType<PaintingScore>();

        // initialize is optional and is called only if the script defines it.
        if (paintingEvalScript.Globals["initialize"] != null)
            paintingEvalScript.Call(paintingEvalScript.Globals["initialize"]);
    }

    void Update()
    {
    }

    public EvaluationResult EvaluatePainting(PaintingContainer painting)
    {
        PaintingScore score = painting.GetComponent<PaintingContainer>().painting.score;
        Debug.Log(score != null);
        DynValue result = paintingEvalScript.Call(paintingEvalScript.Globals["evaluatePainting"], score);

        EvaluationResult ret = new EvaluationResult();
        // The script has to return a table with buying and dialogue fields.
        ret.buying = (bool)result.Table["buying"];
        ret.dialogue = (string)result.Table["dialogue"];

        return ret;
    }
}
