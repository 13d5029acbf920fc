/*
 * Scans a text for tags such as <name> or <name=value> and their closing </name>, and returns them
 * as Element pairs holding the character positions of both tags. GetElements runs a small state
 * machine over the characters, keeping the tag being read in the fields below, and Reset clears
 * these after each finished or dropped tag. Each opening tag becomes a new Element, and a closing
 * tag is attached to the first still-open Element with the same name, ignoring case.
 * ElementsOffset copies such a list with all positions shifted.
 */
using System;

public class RichTextReader
{
   
    /// <summary>
    /// None waits for '&lt;', AddName collects the tag name and a '/', and AddValue collects
    /// everything after '='.
    /// </summary>
    protected enum State
    {
        None,
        AddName,
        AddValue
    }

    protected State _currentState;
    /// <summary>
    /// Filled by GetElements; it is created lazily by Reset and cleared at the start of every scan.
    /// </summary>
    protected System.Collections.Generic.List<Element> elements ;
    /// <summary>
    /// The tag being read; once stored in an Element it is replaced by a new instance, so Reset
    /// never changes a stored tag.
    /// </summary>
    protected TextInfo _currentTextInfo;
    protected string _text = string.Empty;
    protected bool _isEnd;
    /// <summary>
    /// True once a name character is read, so an empty tag such as "&lt;&gt;" or "&lt;/&gt;" is
    /// dropped rather than stored.
    /// </summary>
    protected bool _waitForClose;

    [Serializable]
    public class TextInfo:WelbeVel.Tools.CloneBaseObject
    {
        /// <summary>
        /// Index of the tag's '&lt;'; EndIndex is the index of its '&gt;'.
        /// </summary>
        public int StartIndex;
        public int EndIndex;

        public TextInfo()
        {
           
        }

        /// <summary>
        /// For "&lt;b&gt;" at the start of the text this is 2 - 0 = 2, one less than the tag's
        /// character count.
        /// </summary>
        public int Lengte
        {
            get { return EndIndex - StartIndex; }
        }

        /// <summary>
        /// Both bounds count as inside.
        /// </summary>
        public bool InRange(int value)
        {
            if (value > EndIndex)
                return false;
            if (value < StartIndex)
                return false;
            return true;
        }

        public string Name = string.Empty;
        public string Value = string.Empty;
    }

    [Serializable]
    public class Element:WelbeVel.Tools.CloneBaseObject
    {
        public TextInfo Start;
        public TextInfo End;

        public Element()
        {
            
        }

        /// <summary>
        /// For Name "color" and Value "red" this gives "&lt;color=red&gt;"; without a value it
        /// gives "&lt;color&gt;".
        /// </summary>
        public string StartElementName
        {
            get
            {
                string value = Start.Value != string.Empty ? "=" + Start.Value : string.Empty;
                return "<" + Start.Name + value + ">";
            }
        }

        /// <summary>
        /// Built from the opening tag's name, so it keeps that tag's letter case.
        /// </summary>
        public string EndElementName
        {
            get { return "</" + Start.Name + ">"; }
        }

        /// <summary>
        /// True from the opening tag's '&lt;' through the closing tag's '&gt;', both included.
        /// </summary>
        public bool InRange(int value)
        {
            if (value > End.EndIndex)
                return false;
            if (value < Start.StartIndex)
                return false;
            return true;
        }
    }

    public RichTextReader()
    {

    }

    public RichTextReader(string text)
    {
        _text = text;
    }

    public string Text
    {
        get { return _text; }
        // Setting the text does not rescan it; GetElements must be called again.
        set
        {
            _text = value;
           
        }
    }

    protected void AddStartElementToList()
    {
        Element element = new Element();
        element.Start = _currentTextInfo;
        elements.Add(element);
        _currentTextInfo = new TextInfo();
    }

    protected void AddEndElementToList()
    {
        // Only the first open match gets the end, so in "<b><b>x</b></b>" the outer tag is closed
        // by the first "</b>"; a closing tag with no open match is discarded.
        Element element = elements.Find(a => a.Start.Name.ToLower() == _currentTextInfo.Name.ToLower() && a.End == null);
        if (element != null)
        {
            element.End = _currentTextInfo;
        }
        _currentTextInfo = new TextInfo();
    }

    protected void AddElementToList()
    {
        if (_isEnd)
            AddEndElementToList();
        else
        {
            AddStartElementToList();
        }
        Reset();
    }

    /// <summary>
    /// Also creates the list and the current tag on first use, which is why GetElements calls it
    /// before clearing the list.
    /// </summary>
    protected void Reset()
    {
        if(elements == null)
            elements = new System.Collections.Generic.List<Element>();
        if (_currentTextInfo == null)
            _currentTextInfo = new TextInfo();

        _currentTextInfo.Name = string.Empty;
        _currentTextInfo.Value = string.Empty;
        _currentTextInfo.StartIndex = 0;
        _currentTextInfo.EndIndex = 0;
        _isEnd = false;
        _waitForClose = false;
        _currentState = State.None;
    }

    /// <summary>
    /// For "&lt;b&gt;hi&lt;/b&gt;" this returns one Element with Start at 0..2 and End at 5..8; the
    /// characters between tags are skipped in State.None.
    /// </summary>
    public System.Collections.Generic.List<Element> GetElements()
    {
        Reset();
        elements.Clear();

      
        //- loop door alle tekst
        for (int i = 0; i < _text.Length; i++) 
        {
            var c = _text[i];

            switch (_currentState)
            {

                case State.None:
                    //- wachten op eerste <
                    if (c == '<')
                    {
                        _currentTextInfo.StartIndex = i;
                        _currentState = State.AddName;
                    }

                    break;
                case State.AddName:

                    //- als er nog een < komt, dan tekst reset
                    if (c == '<')
                    {
                        // A second '<' drops the unfinished tag and returns to State.None, so this
                        // '<' itself is not the start of a new tag.
                        Reset();
                    }
                    //- als het afsluit teken er is
                    else if (c == '/')
                    {
                        _isEnd = true;
                    }
                        //- als er een = teken is, ga dan naar de ADD VALUE  modus
                    else if (c == '=')
                    {
                        _currentState = State.AddValue;
                    }

                        //- als een besturings element wordt afgesloten dan opslaan en resetten
                    else if (c == '>')
                    {
                        if (_waitForClose)
                        {
                            _currentTextInfo.EndIndex = i;
                            AddElementToList();
                        }
                        else
                        {
                            Reset();
                        }

                    }
                        //- anders de naam van het element toevoegen
                    else if (c != ' ')
                    {
                        // Spaces are skipped, so "< b >" reads as the name "b".
                        _currentTextInfo.Name += c;
                        _waitForClose = true;
                    }

                    break;

                case State.AddValue:
                    //- als item is afgesloten opslaan en resetten
                    if (c == '>')
                    {
                        _currentTextInfo.EndIndex = i;
                        AddElementToList();
                    }
                        //- anders de value toevoegen aan het element
                    else if (c != ' ')
                    {
                        // Spaces are dropped from values too, and any character other than '>' is
                        // added to the value.
                        _currentTextInfo.Value += c;
                    }

                    break;

            }

        }

        //- alle opents zonder closing tags verwijderen
        elements.RemoveAll(a => a.End == null);
        // A tag still unfinished when the text ends is never stored, since only a '>' stores one.
        return elements;
    }

    /// <summary>
    /// Returns a new list of cloned Elements with both index pairs of both tags moved by offset;
    /// every Element needs a non-null End, as GetElements guarantees.
    /// </summary>
    public static System.Collections.Generic.List<Element> ElementsOffset(int offset,System.Collections.Generic.List<Element> listElements)
    {
        var returnList = new System.Collections.Generic.List<Element>(listElements);
        for (int i = 0; i < returnList.Count; i++)
        {
            returnList[i] = (Element)listElements[i].Clone();
            returnList[i].Start.EndIndex += offset;
            returnList[i].Start.StartIndex += offset;
            returnList[i].End.EndIndex += offset;
            returnList[i].End.StartIndex += offset;
        }

        return returnList;
    }
}
