/*
 * At Awake, creates one QuestionUI under Content for each entry of QuestionStrings, in order.
 * PrepareBody then joins each question's Format output into an email body. QuestionPrefab must
 * carry a QuestionUI component.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
public class EMailServiceQuestions : EMailServiceBase
{
    public GameObject QuestionPrefab;
    public Transform Content;

    public string[] QuestionStrings;
    QuestionUI[] _questionUI;

    public void Awake()
    {
        int length = QuestionStrings.Length;
        _questionUI = new QuestionUI[length];

        for (int i = 0; i < length; ++i)
        {
            QuestionUI q = Instantiate(QuestionPrefab, Content).GetComponent<QuestionUI>();
            q.Init(QuestionStrings[i]);
            _questionUI[i] = q;

        }
    }

    public override string PrepareBody()
    {
        string n = Environment.NewLine;

        string s = "Questions: " + n + n;

        int length = _questionUI.Length;
        for(int i = 0;i < length;++i)
        {
            // With two questions the body is the heading line, an empty line, and then each
            // formatted question followed by a newline.
            s += _questionUI[i].Format() + n;
        }

        return s;
    }
}
