/*
 * Lets the player pick a male or female quartermaster. Awake wires the gender buttons to
 * SwitchSelectQuarter, which records the choice, hides SelectQuartermaster and shows the matching
 * object. It also tweens the chosen group of buttons up to Scale.Max and the other down to
 * Scale.Min. Continue buttons store the choice on the Account's QuartermasterGender and raise
 * OnContinue.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace WelbeVel.Tutorial
{
    public class TutorialSelectQuartermaster : MonoBehaviour
    {
        public UIButton[] MaleButtons;
        public UIButton[] FemaleButtons;
        public UIButton[] ContinueButtons;

        public MinMax Scale;
        protected Tween _maleTween;
        protected Tween _femaleTween;

        public GameObject MaleObj;
        public GameObject FemaleObj;

        public GameObject SelectQuartermaster;
        public UnityEvent OnContinue;

        /// <summary>
        /// Holds Gender's default value until a gender button is clicked, and that is what Continue
        /// stores if pressed first.
        /// </summary>
        protected Gender _selected;

        #region Mono
        protected virtual void Awake()
        {
            foreach (var button in MaleButtons)
            {
                button.onClick.AddListener(() => { SwitchSelectQuarter(Gender.Male); });
            }

            foreach (var button in FemaleButtons)
            {
                button.onClick.AddListener(() => { SwitchSelectQuarter(Gender.Female); });
            }
            
            foreach (var continueButton in ContinueButtons)
            {
                // Null continue entries are skipped; the gender button arrays get no such check.
                if (continueButton != null)
                {
                    continueButton.onClick.AddListener(OnSelectQuartermaster);
                }
            }
        }
        #endregion

        protected void SwitchSelectQuarter(Gender gender)
        {
            _selected = gender;

            if (SelectQuartermaster != null)
            {
                SelectQuartermaster.SetActive(false);
            }
            
            // Running tweens are killed so two tweens never write sizeDelta on the same buttons at
            // once.
            if (_maleTween != null)
            {
                _maleTween.Kill();
            }

            if (_femaleTween != null)
            {
                _femaleTween.Kill();
            }

            // Setup Animation of grow shrink
            switch (gender)
            {
                case Gender.Male:
                    MaleObj.SetActive(true);
                    FemaleObj.SetActive(false);
                    _maleTween = PlayScaleAnimtion(MaleButtons, Scale.Max);
                    _femaleTween = PlayScaleAnimtion(FemaleButtons, Scale.Min);
                    break;
                case Gender.Female:
                    MaleObj.SetActive(false);
                    FemaleObj.SetActive(true);
                    _maleTween = PlayScaleAnimtion(MaleButtons, Scale.Min);
                    _femaleTween = PlayScaleAnimtion(FemaleButtons, Scale.Max);
                    break;
            }
        }

        // Play tween on image at assgined value
        protected Tween PlayScaleAnimtion(UIButton[] images, float to)
        {
            // Get the first image as a position keeper
            float fromValue = ((RectTransform)images[0].transform).sizeDelta.x;

            return DOVirtual.Float(fromValue, to, 1, value =>
            {
                foreach (var image in images)
                {
                    var imageRectTransform = (RectTransform)image.transform;
                    imageRectTransform.sizeDelta = new Vector2(value, value);
                }
            }).SetUpdate(true);
        }

        protected void OnSelectQuartermaster()
        {
            // Stores whichever gender was last clicked.
            Singleton<Account>.Instance.QuartermasterGender.Property = _selected;

            OnContinue.Invoke();
        }
    }
}
