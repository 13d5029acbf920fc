using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Tools;
using WelbeVel.Pirates.Enums;
using WelbeVel.Utility;
using System.Linq;
using System;

namespace WelbeVel.Quests
{
	public class HeaderFactionBar : MonoBehaviour
	{
		/// <summary>
		/// NationsIconsPrefab object.
		/// </summary>
		public Image NationsIconsPrefab;
		
		/// <summary>
		/// Angle range of the meter for the average affinity.
		/// </summary>
		public MinMax MeterMinMax;

		public Image Meter;

		/// <summary>
		/// Parent in which the NationsIconsPrefab instances are spawned.
		/// </summary>
		public RectTransform FactionSpawn;

		/// <summary>
		/// Arrow Point offset.
		/// </summary>
		public float ArrowOffset = -20f;

		/// <summary>
		/// Affinities already placed, used to stack icons with equal affinity.
		/// </summary>
		private float[] affinities;

		/// <summary>
		/// Container for every instance NationIcons populated in list with all nations.
		/// </summary>
		protected List<NationInfo> _nationIcons = new List<NationInfo>();

		/// <summary>
		/// Awake this instance.
		/// Get number of nation factions.
		/// And instantiate a NationsIcons Prefab.
		/// And Add it to the container.
		/// </summary>
		protected void Awake()
		{
			int count = Enum.GetNames(typeof(Factions)).Length;
			// Starts at 1, so the first Factions value gets no icon; the rest assume enum values
			// run consecutively from 0.
			for(int i = 1; i < count; i++)
			{
				var go = GameObject.Instantiate(NationsIconsPrefab.gameObject, FactionSpawn);
				go.transform.ResetTransform();
				var nation = new NationInfo()
				{
					FactionType = (Factions)i, GameObject = go
				};
				_nationIcons.Add(nation);
			}
		}
		
		/// <summary>
		/// Raises the enable event.
		/// Add Event Listener function RefreshUI.
		/// Invoke RefreshUI.
		/// </summary>
		protected virtual void OnEnable()
		{
			NationsManager.OnDataChanged += RefreshUI;
			RefreshUI();
		}
		
		/// <summary>
		/// OnDisable this instance.
		/// Remove Event Listener function RefreshUI.
		/// </summary>
		protected virtual void OnDisable()
		{
			NationsManager.OnDataChanged -= RefreshUI;
		}
		
		/// <summary>
		/// RefreshUI this instance.
		/// Iterate every instance NationIcon in container.
		/// Calculate every iteration reset position for every nation Icon.
		/// </summary>
		[ContextMenu("RefreshUI")]
		protected virtual void RefreshUI()
		{
			var count = _nationIcons.Count;
			var total = 0f;
			for(int i = 0; i < count; i++)
			{
				var nationIcon = _nationIcons[i];
				// 0.5 is the fallback affinity and places a faction at the centre. Affinity 0 maps
				// to the left edge and 1 to the right; with a 400-wide spawn, 0.75 gives x = 100.
				// Mathf.Lerp clamps, so values outside 0..1 sit at an edge.
				var affinity = NationsManager.GetAffinity(nationIcon.FactionType, 0.5f);
				total += affinity;
				var width = FactionSpawn.rect.width / 2;
				var pos = new Vector3(0f, 0f, FactionSpawn.localPosition.x);
				pos.x += Mathf.Lerp(-width, width, affinity);
				nationIcon.Rect.localPosition = pos;
				nationIcon.Affinity = affinity;
				nationIcon.Image.sprite = nationIcon.Sprite;
			}

			// Siblings are ordered by ascending affinity, so higher-affinity icons draw on top.
			var anonymous = _nationIcons.OrderBy(x => x.Affinity);
			var itr = 0;
			foreach(var anon in anonymous)
			{
				anon.Rect.SetSiblingIndex(itr);
				itr++;
			}

			// -1 marks an unfilled slot; after rounding it never matches an affinity in 0..1.
			affinities = new[] { -1f, -1f, -1f, -1f, -1f, -1f };
			// Walks from the highest affinity down, so among icons in the same tenth the highest
			// stays on the row and later ones stack upward.
			for (int i = count - 1; i >= 0; i--)
			{
				var nationIcon = anonymous.ElementAt(i);
				var affinity = NationsManager.GetAffinity(nationIcon.FactionType, 0.5f);
				var y = GetYOffset(i, affinity);
				nationIcon.Rect.localPosition = new Vector3(nationIcon.Rect.localPosition.x, y, nationIcon.Rect.localPosition.z);
				var pos = nationIcon.Arrow.transform.localPosition;
				// Subtracting y keeps the arrow tip at the same height however far the icon was
				// lifted; a y of 15 puts it at ArrowOffset - 15.
				pos.y = ArrowOffset - y;
				nationIcon.Arrow.transform.localPosition = pos;
			}
			
			if(Meter != null)
				Meter.transform.localEulerAngles = new Vector3(0f, 0f, MeterMinMax.LerpAngle(total / count));
		}
		
		protected float GetYOffset(int index, float affinity)
		{
			// Counts icons already placed whose affinity rounds to the same tenth, and each one
			// lifts this icon 15 units. For example, 0.52 then 0.48 both round to 5, so the second
			// gets 15.
			var arr = Array.FindAll(affinities, x => Mathf.Round(x * 10) == Mathf.Round(affinity * 10));
			affinities[index] = affinity;
			return arr.Length * 15;
		}
		
		/// <summary>
		/// NationInfo.
		/// Container for game object, sprite, image, rect and faction type.
		/// </summary>
		protected class NationInfo
		{
			/// <summary>
			/// GameObject in Prefab reference.
			/// </summary>
			public GameObject GameObject;

			public float Affinity;

			/// <summary>
			/// Sprite reference to be populated to game object's image.
			/// </summary>
			private Sprite _sprite;
			
			/// <summary>
			/// Image reference to be populated with sprite.
			/// </summary>
			private Image _image;

			/// <summary>
			/// Arrow image reference.
			/// </summary>
			private Image _arrow;
			
			/// <summary>
			/// RectTransform reference of the game object.
			/// </summary>
			private RectTransform _rect;
			
			/// <summary>
			/// Faction this icon represents.
			/// </summary>
			public Factions FactionType;
			
			/// <summary>
			/// Gets the sprite.
			/// If not set it will extract the Database Faction sprite and populate it.
			/// </summary>
			/// <value>The sprite.</value>
            public Sprite Sprite
			{
				get
				{
					// Cached after the first database hit; while the faction is missing, the
					// lookup repeats on every read.
					if(_sprite == null)
					{
						var faction = Singleton<Database>.Instance.GetFaction(FactionType);
						if(faction != null)
							_sprite = (Sprite)faction.Icon;
					}

					return _sprite == null ? null : _sprite;
				}
			}

			/// <summary>
			/// Gets the image.
			/// If not set it will extract the Image component of the "Icon" child and populate it.
			/// </summary>
			/// <value>The image.</value>
            public Image Image
			{
				get
				{
					if(_image == null)
					{
						_image = GameObject.transform.FindDeepChild("Icon").GetComponent<Image>();;
					}

					return _image == null ? null : _image;
				}
			}

			/// <summary>
			/// Gets the arrow.
			/// If not set it will extract the Image component of the "Arrow" child and populate it.
			/// </summary>
			/// <value>The arrow image.</value>
            public Image Arrow
			{
				get
				{
					if(_arrow == null)
					{
						_arrow = GameObject.transform.FindDeepChild("Arrow").GetComponent<Image>();;
					}

					return _arrow == null ? null : _arrow;
				}
			}
			
			/// <summary>
			/// Gets the Rect.
			/// If not set it will extract RectTransform component from GameObject and populate it.
			/// </summary>
			/// <value>The rect.</value>
            public RectTransform Rect
			{
				get
				{
					if(_rect == null)
					{
						_rect = (RectTransform)GameObject.transform;
					}

					return _rect == null ? null : _rect;
				}
			}
		}

	}
}
