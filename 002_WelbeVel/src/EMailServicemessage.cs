/*
 * Builds an email body from a "Message:" heading, a blank line, and the MessageField text as
 * typed.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;
using System;

public class EMailServiceMessage : EMailServiceBase
{
    public InputField MessageField;

    public void Awake()
    {

    }

    public override string PrepareBody()
    {
        string n = Environment.NewLine;

        string s = "Message: " + n + n;

        s += MessageField.text;  

        return s;
    }
}
