/*
 * Plays the level-up display: the experience bar fills from its current fraction to full, then the
 * level badge fades in with sound and particles, the level text grows, a glow fades and scales in,
 * and the text changes to the new level. Each step starts from the previous tween's OnComplete
 * (LevelUp, ShowLevelUp, DoScale, ScaleComplete). All tweens use SetUpdate(true), so they run even
 * while Time.timeScale is zero. Close may first grant a one-gem bonus and only hides the frame on
 * a later call. DeactiveDisplay resets the bonus flag and releases escape key 5.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelUpHandler : MonoBehaviour
{
    public static LevelUpHandler instance;

    [SerializeField]
    private Image currentExp; //current exp
    [SerializeField]
    private Text currentLevel; //current level
    [SerializeField]
    private CanvasGroup levelImage;
    [SerializeField]
    private GameObject frame;
    [SerializeField]
    private Image Glow;
    [SerializeField]
    private ParticleSystem UpgradeFX;

    public CanvasGroup Container;
    public Transform GemReward;

    private AudioSource LevelUpSound;

    Account account;

    private int newLevel;
    private bool shownReward;

    void Awake()
    {
        LevelUpSound = GetComponent<AudioSource>();
        instance = this;
        DOTween.Init();
        account = WelbeVel.Singleton<Account>.Instance;
        // The label shows the stored level plus one; Close applies the same plus-one offset when
        // it checks for the bonus.
        currentLevel.text = (account.Level + 1).ToString();
    }

    public void LevelUp(int exp, int newLevel,int expReq)
    {
        frame.SetActive(true);
        levelImage.gameObject.SetActive(false);
        Glow.gameObject.SetActive(false);

        // For example, exp 30 and expReq 120 give a fill of 0.25.
        currentExp.fillAmount = (1f / expReq) * exp;

        var _calEXP = 1 - currentExp.fillAmount;

        // The duration is scaled to the part still empty, so the bar fills at the same speed each
        // time: a full bar takes 2 seconds, and the example above takes 1.5 seconds.
        currentExp.DOFillAmount(1, 2 * _calEXP).OnComplete(ShowLevelUp).SetUpdate(true);

        this.newLevel = newLevel;

        // The same key 5 is unregistered in DeactiveDisplay, which is also the escape callback.
        WelbeVel.Singleton<EscapeHandler>.Instance.Register(5, DeactiveDisplay);
    }

    private void ShowLevelUp()
    {
        levelImage.gameObject.SetActive(true);
        levelImage.alpha = 0;
        levelImage.DOFade(1, 0.2f).SetUpdate(true);
        LevelUpSound.Play();
        UpgradeFX.Play();
        var _scale = currentLevel.transform.DOScale(1.5f, 0.5f).OnComplete(DoScale).SetUpdate(true);
    }

    void DoScale()
    {
        Glow.gameObject.SetActive(true);
        Glow.color = new Color(Glow.color.r, Glow.color.g, Glow.color.b, 0);
        Glow.DOFade(1, 0.3f).OnComplete(ScaleComplete).SetUpdate(true);
        Glow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        Glow.transform.DOScale(1, 0.3f).SetUpdate(true);
    }

    void ScaleComplete()
    {
        currentLevel.text = newLevel.ToString();
        currentLevel.transform.DOScale(1f, 1).SetUpdate(true);
    }

    public void Close()
    {
        // For example, a stored level of 9 gives 10, so the bonus branch runs; the next Close
        // finds shownReward set and takes the else branch.
        if(!shownReward && (account.Level + 1) % 5 == 0)
        {
            shownReward = true;
            Container.DOFade(0, 0.3f).SetUpdate(true);
            GemReward.localScale = Vector3.zero;
            GemReward.gameObject.SetActive(true);
            // The 0.35 s delay lets the 0.3 s container fade finish before the gem pops in.
            DOVirtual.DelayedCall(0.35f, () => GemReward.DOScale(1, 0.3f).SetUpdate(true));
            WelbeVel.Singleton<Account>.Instance.IAPCurrency++;
        }
        else
        {
            Container.alpha = 1;
            GemReward.gameObject.SetActive(false);
            CloseLevelUpDisplay();
        }
    }

    public void CloseLevelUpDisplay()
    {
        DeactiveDisplay();
    }

    private void DeactiveDisplay()
    {
        frame.SetActive(false);
        // Clearing the flag lets the next level-up grant its bonus again.
        shownReward = false;
        WelbeVel.Singleton<EscapeHandler>.Instance.UnRegister(5);
    }
}
