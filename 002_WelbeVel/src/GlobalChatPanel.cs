/*
 * Displays a rolling chat log of at most _maxEntries lines and sends what the user types to the
 * network handler. While enabled, it listens for incoming chat messages and for authentication. A
 * successful authentication clears the log and requests the last _maxEntries entries, which then
 * arrive through the same message handler. The queue mirrors the displayed text so that the oldest
 * lines can be dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DaldeRio.Networking;
using WelbeVel;

public class GlobalChatPanel : MonoBehaviour
{
    [SerializeField] private Text _globalChatText;
    [SerializeField] private InputField _inputField;
    [SerializeField] private Button _sendMessageButton;
    [SerializeField] private int _maxEntries = 10;
    
    private Queue<string> _chatLinesQueue = new Queue<string>();
    
    void Awake()
    {
        if ( _globalChatText == null ) 
        {
            Debug.LogError( "GlobalChatPanel: Error [ Text ] component \"Global Chat Text\" not set !");
        }

        if ( _inputField == null ) 
        {
            Debug.LogError( "GlobalChatPanel: Error [ Input ] component \"Input Field\" not set !");
        }

        if ( _sendMessageButton == null ) 
        {
            Debug.LogError( "GlobalChatPanel: Error [ Button ] component \"Send Message Button\" not set!");
        }
        else
        {
            _sendMessageButton.onClick.AddListener( OnSendMessageClick );
        }      
    }

    void OnSendMessageClick()
    {
        if (!string.IsNullOrEmpty(_inputField.text))
        {
            Singleton<NetworkGameHandler>.Instance.SendGlobalChatMessage(_inputField.text);
            // The field is cleared only after something was sent; empty input is ignored and left
            // as it is.
            _inputField.text = string.Empty;
        }
    }

    void OnChatMessageReceived(string sender, string message)
    {
        string formatedMessage = sender + ": " + message + "\n";
        _chatLinesQueue.Enqueue(formatedMessage);
        // New lines are appended directly, and the text is rebuilt from the queue only once it
        // overflows. For example, with _maxEntries at 10, the 11th message makes Count 11, so the
        // oldest line is dequeued and the text is rebuilt from the remaining 10.
        _globalChatText.text += formatedMessage;
        
        if (_chatLinesQueue.Count > _maxEntries)
        {
            _chatLinesQueue.Dequeue();
            CreateChatTextFromLineQueue();
        }
    }

    void CreateChatTextFromLineQueue()
    {
        _globalChatText.text = string.Empty;
        foreach (string line in _chatLinesQueue)
        {
            _globalChatText.text += line;
        }
    }
    
    void OnAuthorized(AuthType type, bool isSuccessful)
    {
        if (isSuccessful)
        {
            Reset();
            Singleton<NetworkGameHandler>.Instance.RequestLastGlobalChatEntries(_maxEntries);
        }
    }

    void Reset()
    {
        _globalChatText.text = string.Empty;
        _chatLinesQueue.Clear();
    }

    void OnEnable()
    {
        NetworkEvents.OnGlobalChatMessageReceived += OnChatMessageReceived;
        NetworkEvents.OnAuthenticated += OnAuthorized;
    }

    void OnDisable()
    {
        NetworkEvents.OnGlobalChatMessageReceived -= OnChatMessageReceived;
        NetworkEvents.OnAuthenticated -= OnAuthorized;
    }
}
