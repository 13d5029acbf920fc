/*
 * Drives an on-screen stick from pointer events: pointer down and drag move stickMovement toward
 * the pointer within MovementRange of the base, and UpdateAxes normalizes that offset into axis
 * values, applying deadzone, inversion and optional highlight alphas. Update then reports the
 * values to EventManager every frame, the y-derived value as throttle or brake and the x-derived
 * value as steering. Pointer up recenters the stick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput{

    public class CustomJoystick : MonoBehaviour,IPointerUpHandler, IPointerDownHandler, IDragHandler {

        /// <summary>
        /// Maximum distance the stick may move from its base, in the same units as pointer
        /// positions; also the divisor that normalizes offsets to at most 1.
        /// </summary>
        public float MovementRange = 100;
        public bool useHighlights;
        public Color highlightColor = Color.white;
        public Image highlightUp;
        public Image highlightDown;
        public Image highlightLeft;
        public Image highlightRight;
        public enum AxisOption{
            Both, // Use both
            OnlyHorizontal, // Only horizontal
            OnlyVertical, // Only vertical
        }
        
        /// <summary>
        /// Compared against the normalized offset, so 0.2 ignores movement under a fifth of
        /// MovementRange on each axis.
        /// </summary>
        public float deadzone;
        public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use
        
        Vector3 startPos;
        Vector3 initTouchPos;

		public Transform stickMovement;

        bool useX; // Toggle for using the x axis
        bool useY; // Toggle for using the Y axis
        public bool invertX;
        public bool invertY;

        CrossPlatformInputManager.VirtualAxis horizontalVirtualAxis; // Reference to the joystick in the cross platform input
        CrossPlatformInputManager.VirtualAxis verticalVirtualAxis; // Reference to the joystick in the cross platform input

        /// <summary>
        /// Last computed outputs, read by Update; _vertical is filled from the x offset and
        /// _horizontal from the y offset.
        /// </summary>
        protected float _vertical;
		protected float _horizontal;

        void Start(){
            startPos = transform.position;
            CreateVirtualAxes();                       
        }

        void UpdateAxes(Vector3 value)
        {
            // With MovementRange 100, a stick 50 right of and 50 above the base gives (-50,-50), y
            // flipped to 50, then (-0.5,0.5), so _vertical and _horizontal are both 0.5 without
            // inversion.
            Vector3 diffXY = startPos - value;
            diffXY.y = -diffXY.y;
            diffXY = diffXY / MovementRange;
            
            if (useX)
            {
                if (Mathf.Abs(diffXY.x) > deadzone)
                {
                    _vertical = invertX ? diffXY.x : -diffXY.x;
                }
                else
                {
                    _vertical = 0;
                }

                if(useHighlights)
                {
                    if(highlightLeft != null)
                    {
                        // Positive x here means the stick is left of the base, so only the left
                        // highlight's alpha grows with the offset.
                        if (diffXY.x > 0)
                            highlightLeft.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, Math.Abs(diffXY.x));
                        else
                            highlightLeft.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, 0);
                    }

                    if (highlightRight != null)
                    {
                        if (diffXY.x < 0)
                            highlightRight.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, Math.Abs(diffXY.x));
                        else
                            highlightRight.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, 0);
                    }
                }
            }

            if (useY)
            {
                if (Mathf.Abs(diffXY.y) > deadzone)
                {
                    _horizontal = invertY ? -diffXY.y : diffXY.y;
                }
                else
                {
                    _horizontal = 0;
                }

                if(useHighlights)
                {
                    if (highlightUp != null)
                    {
                        if (diffXY.y > 0)
                            highlightUp.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, Math.Abs(diffXY.y));
                        else
                            highlightUp.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, 0);
                    }

                    if (highlightDown != null)
                    {
                        if(diffXY.y < 0)
                            highlightDown.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, Mathf.Abs(diffXY.y));
                        else
                            highlightDown.color = new Color(highlightColor.r, highlightColor.g, highlightColor.b, 0);
                    }
                }
            } 
        }

		protected void Update()
		{
			// Only one of throttle or brake is sent per frame; at zero or below the brake receives
			// the negated value, so 0 goes out as brake 0.
			if(_horizontal > 0)
				EventManager.UpdateThrottleInputChanged(_horizontal);
			else
				EventManager.UpdateBrakeInputChanged(-_horizontal);

			EventManager.UpdateSteeringInputChanged(_vertical);
		}

        /// <summary>
        /// Called once from Start, so changing axesToUse later does not change which axes are read.
        /// </summary>
        void CreateVirtualAxes(){
            // set axes to use
            useX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            useY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
        }
        
        public void OnDrag(PointerEventData data){          
            Vector3 new_value = Vector3.zero;
            
            if (useX)
            {
                // Offsets are truncated to whole units; an unused axis stays 0, so the stick
                // slides only along enabled axes.
                int dist = (int)(data.position.x - startPos.x);
                new_value.x = dist;
            }
            
            if (useY)
            {
                int dist = (int)(data.position.y - startPos.y);
                new_value.y = dist;
            }

            // Keeps the stick within a circle of radius MovementRange around the base, which
            // bounds normalized values to -1..1.
            stickMovement.position = Vector3.ClampMagnitude( new Vector3(new_value.x,new_value.y,new_value.z), MovementRange) + startPos;

            UpdateAxes(stickMovement.position);
        }
        
        public void OnPointerUp(PointerEventData data){
            // Recentring gives a zero offset, so both outputs and all highlight alphas drop to 0.
            stickMovement.position = startPos;           
            UpdateAxes(startPos);
        }
        
        public void OnPointerDown(PointerEventData data){
            startPos = transform.position;
            Vector2 diff = data.position - new Vector2(startPos.x,startPos.y);
            stickMovement.position = Vector3.ClampMagnitude(new Vector3(diff.x,diff.y,0), MovementRange) + startPos;
            UpdateAxes(stickMovement.position);
        }

        /// <summary>
        /// Only the outputs are zeroed; stick position and highlights stay as they were until the
        /// next pointer event.
        /// </summary>
        void OnDisable(){         

            _horizontal = 0;
            _vertical = 0;
        }
    }
}
