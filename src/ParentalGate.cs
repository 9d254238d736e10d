/*
 * Guards actions behind a random arithmetic question whose expected answer is stored when the
 * question is drawn. Each continue handler compares the typed text to that answer and hides the
 * gate on a match. The account and store handlers also draw a fresh question before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentalGate : MonoBehaviour
{
    public Text questionText;
    public InputField answerText;
    private string answer;
    
    private string[] questions = new string[] { "590 - 540 =", "55 + 35 =", "62 + 18 =", "1000 - 980"};
    /// <summary>
    /// Parallel to questions: the answer at each index belongs to the question at the same index.
    /// </summary>
    private string[] answers = new string[] { "50","90", "80", "20"};

    // Use this for initialization
    public void Start()
    {
        CreateQuestion();
    }

    public void CreateQuestion()
    {
        int i = Random.Range(0, questions.Length);
        questionText.text = questions[i];
        answer = answers[i];
        answerText.text = string.Empty;
    }

    public void ContinueButton()
    {
        // The comparison is exact string equality, so surrounding spaces or leading zeros fail and
        // the gate stays open.
        if (answerText.text == answer)
        {
            gameObject.SetActive(false);                        
        }
    }

    public void ContinueButtonManageAccount()
    {
        if (answerText.text == answer)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/manageSubscriptions");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("https://play.google.com/store/account/subscriptions");
            }
            else
            {
                Application.OpenURL(Globals.serverURL);
            }
            CreateQuestion();
            gameObject.SetActive(false);

        }
    }

    public void ContinueButtonAppstore()
    {
        if (answerText.text == answer)
        {
            Map.BelteVikAppIphone();
            CreateQuestion();
            gameObject.SetActive(false);            
        }
    }

    public void CloseParentalGate()
    {
        gameObject.SetActive(false);        
    }

 
}
