/*
 * Searches for players as the user types, debouncing input so that a request goes to the network
 * handler only after a pause of searchDelay seconds. Each change restarts the delay coroutine and
 * shows the search indicator. The indicator is hidden when a result list arrives and no newer
 * search is pending. Results replace the container's children with activated clones of a hidden
 * template item.
 */
using System.Collections;
using DaldeRio.Networking;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class SearchPlayersPanel : MonoBehaviour
{
    [SerializeField] private InputField textField;
    [SerializeField] private GameObject searchIndicator;
    [SerializeField] private SearchPlayersPanelItem itemTemplate;
    [SerializeField] private Transform itemContainer;

    private Coroutine delayedSearch;
    
    [SerializeField] private float searchDelay = 1.0f;
    
    private void Awake()
    {
        // All four references are required; if any is missing, no listener is added, so the panel
        // never searches.
        bool error = false;
        if (textField == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ InputField ] component \"Text Field\" not set !", this);
            error = true;
        }
        if (searchIndicator == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ GameObject ] component \"Search Indicator\" not set !", this);
            error = true;
        }
        if (itemTemplate == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ SearchPlayersPanelItem ] component \"Item Template\" not set !", this);
            error = true;
        }
        if (itemContainer == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ Transform ] component \"Item Container\" not set !", this);
            error = true;
        }
        if (!error)
        {
            textField.onValueChanged.AddListener(OnSearchTextChanged);
            
            itemTemplate.gameObject.SetActive(false);

            HideSearchIndicator();
        }
    }
    
    void OnEnable()
    {
        NetworkEvents.OnPlayerListReceived += OnPlayerListReceived;
    }

    void OnDisable()
    {
        NetworkEvents.OnPlayerListReceived -= OnPlayerListReceived;
    }
    
    private void ShowSearchIndicator()
    {
        searchIndicator.SetActive(true);
    }
    
    private void HideSearchIndicator()
    {
        // Keeps the indicator visible while a newer search is still waiting, so that results
        // arriving mid-typing do not hide it.
        if (delayedSearch == null)
        {
            searchIndicator.SetActive(false);
        }
    }
    
    private void OnSearchTextChanged(string value)
    {
        if (delayedSearch != null)
        {
            StopCoroutine(delayedSearch);
        }
        delayedSearch = StartCoroutine(SearchPlayers());
        ShowSearchIndicator();
    }

    IEnumerator SearchPlayers()
    {
        yield return new WaitForSeconds(searchDelay);
        
        Singleton<NetworkGameHandler>.Instance.SearchPlayers(textField.text);
        // Clearing the handle after the request lets HideSearchIndicator hide the indicator once
        // results arrive.
        delayedSearch = null;
    }
    
    private void OnPlayerListReceived(SearchPlayersResult data)
    {
        //remove entries
        foreach (Transform child in itemContainer)
        {
            // The template sits in the same container, so it is skipped here to remain the source
            // for later clones.
            if( child != itemTemplate.transform )
                Destroy(child.gameObject);
        }

        foreach(SearchPlayersItem item in data.players)
        {
            SearchPlayersPanelItem panel = Instantiate<SearchPlayersPanelItem>(itemTemplate, itemContainer);
            panel.Init(item);
            panel.gameObject.SetActive(true);
        }
        
        HideSearchIndicator();
    }
}
