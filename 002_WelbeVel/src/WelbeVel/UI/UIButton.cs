/*
 * Pointer-driven button component that passes each pointer event to its list of ButtonBehaviour
 * objects and then raises its own UnityEvents. A behaviour receives an event only when the
 * matching advancedSettings flag is set, and receives it whether or not the button is
 * interactable. Interactable gates only the onClick, onDown, onUp, onEnter and onExit events. The
 * Graphic, Target, Rect and Text setters copy a new reference to every behaviour. Awake fills
 * defaults, binds each behaviour to this button and calls its Ini.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace WelbeVel.UI
{
    [AddComponentMenu("WelbeVel/UI/Button", 30)]
    [DisallowMultipleComponent]
    public class UIButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
    {
        [SerializeField]
        protected bool _interactable = true;
        [SerializeField]
        protected bool _toggle;
        [SerializeField]
        protected bool _selected;

        [SerializeField]
        protected Graphic _graphic;
        [SerializeField]
        protected Transform _target;
        [SerializeField]
        protected RectTransform rect;
        [SerializeField]
        protected Text text;

        /// <summary>
        /// Owned by this button: entries are destroyed in OnDestroy and Reset, and null slots are
        /// skipped everywhere.
        /// </summary>
        public List<ButtonBehaviour> buttonBehaviours = new List<ButtonBehaviour>();

        public UnityEvent onClick;
        public UnityEvent onDown;
        public UnityEvent onUp;
        public UnityEvent onEnter;
        public UnityEvent onExit;
        public UnityEvent onBeginDrag;
        public UnityEvent onDrag;
        public UnityEvent onEndDrag;
        public WelbeVel.Hub.BoolEvent onInteractable;

        /// <summary>
        /// Cached in Awake; they stay null until then.
        /// </summary>
        public GameObject GameObject;
        public Transform Transform;

        public bool Interactable
        {
            get
            {
                return _interactable;
            }

            set
            {
                // Assigning the current value does nothing, so behaviours and onInteractable hear
                // only real changes.
                if (_interactable != value)
                {
                    _interactable = value;
                    SetInteractable(value);
                }
            }
        }

        public Graphic Graphic
        {
            get
            {
                return _graphic;
            }

            set
            {
                // Behaviours are updated only when the reference changes, but the field is always
                // written; the Target, Rect and Text setters follow the same pattern.
                if (_graphic != value)
                {
                    foreach (var behaviour in buttonBehaviours)
                    {
                        if (behaviour == null) continue;
                        behaviour.Graphic = value;
                    }
                }
                _graphic = value;
            }
        }

        public Transform Target
        {
            get
            {
                return _target;
            }

            set
            {
                if (_target != value)
                {
                    foreach (var behaviour in buttonBehaviours)
                    {
                        if (behaviour == null) continue;
                        behaviour.Target = value;
                    }
                }
                _target = value;
            }
        }

        public RectTransform Rect
        {
            get
            {
                return rect;
            }

            set
            {
                if (rect != value)
                {
                    foreach (var behaviour in buttonBehaviours)
                    {
                        if (behaviour == null) continue;
                        behaviour.Rect = value;
                    }
                }
                rect = value;
            }
        }

        public Text Text
        {
            get
            {
                return text;
            }

            set
            {
                if (text != value)
                {
                    foreach (var behaviour in buttonBehaviours)
                    {
                        if (behaviour == null) continue;
                        behaviour.Text = value;
                    }
                }
                text = value;
            }
        }
        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    OnSelected();
                }
            }
        }

        /// <summary>
        /// Changing Toggle does not alter Selected; it only decides whether later clicks flip it.
        /// </summary>
        public bool Toggle
        {
            get
            {
                return _toggle;
            }

            set
            {
                _toggle = value;
            }
        }

        protected virtual void Awake()
        {
            // Target defaults to this transform, and Graphic is looked up on Target, then on this
            // object. These go through the setters, so listed behaviours receive the values before
            // the loop below assigns them again.
            if (Target == null)
            {
                Target = this.transform;
            }

            if (Graphic == null)
            {
                Graphic = Target.GetComponent<Graphic>();
            }

            if (Graphic == null)
            {
                Graphic = GetComponent<Graphic>();
            }

            GameObject = gameObject;
            Transform = transform;

            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null)
                    continue;

                // A behaviour already bound to another button keeps that binding but is still
                // given this button's references and initialised here.
                if (behaviour.UIButton == null)
                {
                    behaviour.UIButton = this;
                }

                behaviour.Graphic = _graphic;
                behaviour.Target = _target;
                behaviour.Rect = this.rect;
                behaviour.Text = this.text;

                // Ini runs after all four references are set, so it can rely on them.
                behaviour.Ini();
            }
            // Pushes the serialized starting value, which the Interactable setter would skip
            // because it reacts only to changes.
            SetInteractable(_interactable);
        }

        protected virtual void OnDestroy()
        {
            if (buttonBehaviours == null)
                return;

            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour != null)
                    Destroy(behaviour);
            }
        }

        protected virtual void OnSelected()
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                behaviour.OnSelected();
            }
        }

        protected virtual void SetInteractable(bool value)
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                // Only behaviours that opted in through UseInteractable are told; onInteractable
                // is raised regardless.
                if (behaviour.advancedSettings.UseInteractable)
                {
                    behaviour.OnInteractable(value);
                }
            }

            if (onInteractable != null)
                onInteractable.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // In toggle mode Selected flips before behaviours see the click, so they observe the
            // new value. For example, a selected toggle becomes unselected, and OnSelected runs
            // before OnPointerClick reaches any behaviour.
            if (_toggle)
            {
                Selected = !Selected;
            }

            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                if (behaviour.advancedSettings.UsePointerClick)
                {
                    behaviour.OnPointerClick(eventData);
                }
            }

            // A non-interactable button still forwards the click to behaviours but does not raise
            // onClick.
            if (onClick != null)
                if (Interactable)
                    onClick.Invoke();
        }

        /// <summary>
        /// eventData defaults to null so a press can be simulated from code; behaviours then
        /// receive null.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData = null)
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                if (behaviour.advancedSettings.UsePointerDown)
                {
                    behaviour.OnPointerDown(eventData);
                }
            }

            if (onDown != null)
                if (Interactable)
                    onDown.Invoke();
        }
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                if (behaviour.advancedSettings.UsePointerEnter)
                {
                    behaviour.OnPointerEnter(eventData);
                }
            }

            if (onEnter != null)
                if (Interactable)
                    onEnter.Invoke();
        }
        public virtual void OnPointerExit(PointerEventData eventData)
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                if (behaviour.advancedSettings.UsePointerExit)
                {
                    behaviour.OnPointerExit(eventData);
                }
            }

            if (onExit != null)
                if (Interactable)
                    onExit.Invoke();
        }

        public virtual void OnPointerUp(PointerEventData eventData = null)
        {
            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour == null) continue;
                if (behaviour.advancedSettings.UsePointerUp)
                {
                    behaviour.OnPointerUp(eventData);
                }
            }

            if (onUp != null)
                if (Interactable)
                    onUp.Invoke();
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; DestroyImmediate
        /// is used because Destroy is not allowed in edit mode.
        /// </summary>
        public virtual void Reset()
        {
            if (buttonBehaviours == null)
                return;

            foreach (var behaviour in buttonBehaviours)
            {
                if (behaviour != null)
                    DestroyImmediate(behaviour);
            }
        }

        public void ToggleSelected()
        {
            Selected = !Selected;
        }

        public void SetText(string value)
        {
            if (Text != null)
            {
                Text.text = value;
            }
        }

        /// <summary>
        /// value is applied directly: false on DisableButton makes the button non-interactable, and
        /// false on HideButton deactivates the GameObject. Unlisted states are ignored.
        /// </summary>
        public void SetButtonState(ButtonState buttonState,bool value)
        {
            switch (buttonState)
            {
                case ButtonState.DisableButton:
                    Interactable = value;
                    break;
                case ButtonState.SelectButton:
                    Selected = value;
                    break;
                case ButtonState.HideButton:
                    gameObject.SetActive(value);
                    break;
                default:
                    break;
            }
        }
    }
}
