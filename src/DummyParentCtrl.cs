/*
 * Three button handlers each replace the current program form with a fresh copy from a prefab and
 * fill it with the same palette of step entries, and a fourth handler prints the program the user
 * built in that form. The programFormCtrl field is the shared state that links them: a button
 * handler must run first, or OnShowProgram finds no form and shows its fallback message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TELRIRIX.ProgLink.ProgramForm;
using TELRIRIX.ProgLink.Common;

public class DummyParentCtrl : MonoBehaviour
{
    /// <summary>
    /// The prefab must carry ProgramFormCtrl and Canvas components, since GetComponent returns null
    /// when one is missing and the calls that follow would then throw.
    /// </summary>
    public GameObject prefabProgramForm;
    public Text programText;

    /// <summary>
    /// Holds the one form this controller made; each button press destroys it and stores the new
    /// copy, and Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    private ProgramFormCtrl programFormCtrl;

    public void OnCollectButton()
    {
        // 親プログラムの作成
        if (programFormCtrl != null)
            Destroy(programFormCtrl.gameObject);
        // Each press makes a new instance, so steps placed in the previous form are lost.
        GameObject obj = Instantiate(prefabProgramForm);
        programFormCtrl = obj.GetComponent<ProgramFormCtrl>();
        // The form is reset before SetProgramStepList runs at the end of AddKotonoha.
        programFormCtrl.ResetKotonoha();
        programFormCtrl.gameObject.SetActive(true);
        // Activating the GameObject does not turn on a Canvas component that is disabled, so it is
        // enabled here directly.
        programFormCtrl.GetComponent<Canvas>().enabled = true;

        // ことのはリストの作成
        AddKotonoha("Coll");
    }

    /// <summary>
    /// Same steps as OnCollectButton; only the string passed to AddKotonoha differs.
    /// </summary>
    public void OnCombineButton()
    {
        // 親プログラムの作成
        if (programFormCtrl != null)
            Destroy(programFormCtrl.gameObject);
        GameObject obj = Instantiate(prefabProgramForm);
        programFormCtrl = obj.GetComponent<ProgramFormCtrl>();
        programFormCtrl.ResetKotonoha();
        programFormCtrl.gameObject.SetActive(true);
        programFormCtrl.GetComponent<Canvas>().enabled = true;

        // ことのはリストの作成
        AddKotonoha("Comb");
    }

    /// <summary>
    /// Same steps as the other two buttons, with its own string for AddKotonoha.
    /// </summary>
    public void OnChallengeButton()
    {
        // 親プログラムの作成
        if (programFormCtrl != null)
            Destroy(programFormCtrl.gameObject);
        GameObject obj = Instantiate(prefabProgramForm);
        programFormCtrl = obj.GetComponent<ProgramFormCtrl>();
        programFormCtrl.ResetKotonoha();
        programFormCtrl.gameObject.SetActive(true);
        programFormCtrl.GetComponent<Canvas>().enabled = true;

        // ことのはリストの作成
        AddKotonoha("Chal");
    }

    private void AddKotonoha(string header)
    {
        // Ends with 16 entries in order: seven Order entries, one If entry, one Loop entry and
        // seven Function entries.
        List<KotonohaInfo> list = new List<KotonohaInfo>();

        // 注文ことのは
        string[] defaultOrders = new string[7]
        {
            "命令A",
            "B",
            "命令C",
            "命令D",
            "命令E",
            "命令F",
            "命令GGGGGGGGGGGGGG",
        };
        int n = 0;
        foreach (string cap in defaultOrders)
        {
            // Order ids run from 100 to 106; only the array length decides how many are added.
            list.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Order, (KotonohaIdManager.KotonohaId)(100 + n)));
            n++;
        }

        // もしことのは
        string[] defaultConditions = new string[7]
        {
            "-IF-A",
            "-IF-B",
            "-IF-C",
            "-IF-D",
            "-IF-E",
            "-IF-F",
            "-IF-G",
        };
        n = 200;
        List<ConditionsInfo> conditions = new List<ConditionsInfo>();
        foreach (string cap in defaultConditions)
        {
            // Condition ids run from 200 to 206, one per array element.
            conditions.Add(new ConditionsInfo((KotonohaIdManager.KotonohaId)n));
            n++;
        }
        // The If entry itself uses id None; its seven choices travel in the conditions list.
        list.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.If, KotonohaIdManager.KotonohaId.None, conditions));

        // くりかえしことのは
        string[] defaultLoops = new string[7]
        {
            "-FOR-A",
            "-FOR-B",
            "-FOR-C",
            "-FOR-D",
            "-FOR-E",
            "-FOR-F",
            "-FOR-G",
        };
        n = 302;
        List<ConditionsInfo> times = new List<ConditionsInfo>();
        foreach (string cap in defaultLoops)
        {
            // Loop ids run from 302 to 308 (the loop group starts at 302).
            times.Add(new ConditionsInfo((KotonohaIdManager.KotonohaId)n));
            n++;
        }
        // Like the If entry, the Loop entry has id None and carries its seven choices in times.
        list.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Loop, KotonohaIdManager.KotonohaId.None, times));

        // 関数ことのは
        string[] defaultFunctions = new string[7]
        {
            "関数A",
            "関数B",
            "関数C",
            "関数D",
            "関数E",
            "関数F",
            "関数G",
        };
        n = 0;
        foreach (string cap in defaultFunctions)
        {
            // The offset of 400 plus n starting at 0 gives function ids 400 to 406.
            list.Add(new KotonohaInfo(KotonohaIdManager.KotonohaType.Function, (KotonohaIdManager.KotonohaId)(400 + n)));
            n++;
        }

        // programFormCtrl is always set here, because every caller assigns it just before calling.
        programFormCtrl.SetProgramStepList(list);
    }

    public void OnShowProgram()
    {
        // A null list means no program has been made yet, or no form has been opened.
        List<StepData> exportList = programFormCtrl != null ? programFormCtrl.GetProgramCode() : null;
        if (exportList == null)
        {
            programText.text = "プログラムが作成されていません。";
            return;
        }
        // A list that exists but is empty leaves the text blank rather than showing the message.
        string programCode = "";
        foreach (StepData step in exportList)
        {
            // StepData.ToString decides the format, and each step ends with a newline, so three
            // steps give three lines.
            programCode += $"{step.ToString()}\n";
        }
        programText.text = programCode;
    }
}
