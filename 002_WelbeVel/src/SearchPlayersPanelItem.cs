/*
 * Shows one search result's display name and invites that player to the clan when its invite
 * button is clicked.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class SearchPlayersPanelItem : MonoBehaviour {

    [SerializeField] private Text displayNameText;
    [SerializeField] private Button inviteButton;

    private void Awake()
    {
        if (displayNameText == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ Text ] component \"Display Name Text\" not set !", this);
        }

        if (inviteButton == null)
        {
            Debug.LogError("SearchPlayersPanel: Error [ Button ] component \"Invite Button\" not set !", this);
        }
    }

    public void Init(SearchPlayersItem playerData)
    {
        displayNameText.text = playerData.displayName;
        
        // The lambda captures playerData, so a click invites the player id that this item was
        // initialized with.
        inviteButton.onClick.AddListener(() =>
        {
            Singleton<DaldeRio.Networking.NetworkGameHandler>.Instance.ClanInvite(playerData.playerId);
        });

    }
}
