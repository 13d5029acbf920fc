/*
 * Shows one question with Yes, Maybe and No toggles that act as a single choice, and formats the
 * question with its chosen answer.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Analytics;
using Warships.UI;
using WelbeVel.UI;
using UnityEngine.UI;

public class QuestionUI : MonoBehaviour
{
    public Text Question;
    public Toggle ToggleYes;
    public Toggle ToggleMabye;
    public Toggle ToggleNo;
    private QuestionAwnser _awnser;
    private string _question;

    public void Init(string _message)
    {
        ToggleYes.onValueChanged.AddListener(x => OnToggleChange(x, true, false, false, QuestionAwnser.Yes));
        ToggleMabye.onValueChanged.AddListener(x => OnToggleChange(x, false, true, false, QuestionAwnser.Mabye));
        ToggleNo.onValueChanged.AddListener(x => OnToggleChange(x, false, false, true, QuestionAwnser.No));
        _awnser = QuestionAwnser.None;
        Question.text = _message;
        _question = _message;
    }

    public string Format()
    {
        // Gives "question: None" until a toggle is picked.
        return _question + ": " + _awnser.ToString();
    }

    void OnToggleChange(bool _value, bool _yes, bool _mabye, bool _no, QuestionAwnser _a)
    {
        // Acts when a toggle turns on, or when the selected toggle is turned off, which switches
        // it back on, so an answer cannot be cleared.
        if (_value || (!_value && _a == _awnser))
        {
            // Stored before the isOn writes so the false callbacks from the other toggles fail the
            // _a == _awnser test and are ignored.
            _awnser = _a;
            ToggleYes.isOn = _yes;
            ToggleMabye.isOn = _mabye;
            ToggleNo.isOn = _no;
        }
    }
}
