/*
 * Shows one item, or a bare item definition, in a toggle-based slot with an icon, a quality frame,
 * a count badge, an extra panel and a dimmed "used" state. Awake connects the Toggle's value
 * changes to OnSelected. OnSelected raises OnSelect only when the user moves the slot from
 * unselected to selected, and not for changes made through the Selected setter. Init fills the
 * visuals from ItemSlotInitData, preferring the live item's data over a bare ItemData. OnDisable
 * clears selection and the callback and re-enables interaction, so a slot that is disabled and
 * enabled again needs OnSelect assigned again.
 */
using System;
using TorvaRio.DeadlyRage.Items;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class ItemSlot : MonoBehaviour
    {
        /// <summary>
        /// Half grey, multiplied into the icon to dim it while Used is true.
        /// </summary>
        private static readonly Color UsedColor = new Color(0.5f, 0.5f, 0.5f);
        
        [FormerlySerializedAs("image")] [SerializeField]
        private Image _image;
        [FormerlySerializedAs("extraPanel")] [SerializeField]
        private GameObject _extraPanel;
        [FormerlySerializedAs("numberPanel")] [SerializeField]
        private GameObject _numberPanel;
        [FormerlySerializedAs("numberText")] [SerializeField]
        private Text _numberText;
        [FormerlySerializedAs("usedPanel")] [SerializeField]
        private GameObject _usedPanel;
        /// <summary>
        /// Decides which count Init shows: CanUseNumber when true, Number otherwise.
        /// </summary>
        [FormerlySerializedAs("heroSlot")] [SerializeField]
        private bool _heroSlot;
        [FormerlySerializedAs("qualityImage")] [SerializeField]
        private Image _qualityImage;

        private ItemData _itemData;
        private Item _item;
        private bool _selected;
        private Toggle _toggle;
        private RectTransform _rectTransform;
        /// <summary>
        /// True only while the Selected setter is changing the toggle, so OnSelected can tell code
        /// changes from clicks.
        /// </summary>
        private bool _force;
        /// <summary>
        /// Write-only through OnSelect, and cleared in OnDisable.
        /// </summary>
        private Action<ItemSlot> _onSelect;

        public Action<ItemSlot> OnSelect
        {
            set => _onSelect = value;
        }

        /// <summary>
        /// Fields left unset default to null or false, so omitting used or showExtraPanel hides
        /// those overlays.
        /// </summary>
        public struct ItemSlotInitData
        {
            public ItemData itemData;
            public Item item;
            public DataStorage dataStorage;
            public bool used;
            public bool showExtraPanel;
        }

        /// <summary>
        /// Like CanSelect and Selected, this uses the Toggle fetched in Awake, so Awake must have
        /// run first.
        /// </summary>
        public ToggleGroup ToggleGroup
        {
            set => _toggle.group = value;
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                // Marks the change as coming from code, so OnSelected updates state without
                // calling _onSelect; reset here too, since a toggle already at the value raises no
                // change.
                _force = true;
                _toggle.isOn = value;
                _force = false;
            }
        }

        public bool Used
        {
            set
            {
                _image.color = value ? UsedColor : Color.white;
                _usedPanel.SetActive(value);
            }
        }

        public bool CanSelect
        {
            set => _toggle.interactable = value;
        }

        public bool HeroSlot
        {
            set => _heroSlot = value;
        }

        /// <summary>
        /// Sets the sprite and resizes the image to that sprite's native pixel size.
        /// </summary>
        public Sprite Icon
        {
            set
            {
                _image.sprite = value;
                _image.SetNativeSize();
            }
        }
        
        public ItemData ItemData => _itemData;

        public Item Item => _item;

        public RectTransform RectTransform => _rectTransform;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            _rectTransform = GetComponent<RectTransform>();
            
            _toggle.onValueChanged.AddListener(OnSelected);
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="data">Параметры инициализации.</param>
        public void Init(ItemSlotInitData data)
        {
            _item = data.item;
            
            // A live item overrides data.itemData. itemData is used only when there is no item,
            // for example to show an item that is not owned.
            _itemData = _item != null ? _item.Data : data.itemData;

            bool numberPanel = false;

            if (_itemData != null)
            {
                _image.sprite = _itemData.Icon;
                _image.SetNativeSize();
                
                // The count is shown only for a live item whose data has HasNumber. A bare
                // ItemData never shows one.
                if (_item != null && _itemData.HasNumber)
                {
                    numberPanel = true;

                    if (!_heroSlot)
                    {
                        _numberText.text = _item.Number.ToString();
                    }
                    else
                    {
                        _numberText.text = _item.CanUseNumber.ToString();
                    }
                }

                // dataStorage must be set whenever there is item data, since it supplies the
                // quality icon.
                _qualityImage.sprite = data.dataStorage.GetQualityIcon(_itemData.QualityType); 
            }
            else
            {
                _image.sprite = null;
                // With no sprite there is no native size to take, so the image is collapsed to
                // zero size instead.
                _image.rectTransform.sizeDelta = Vector2.zero;
                
                _qualityImage.sprite = null;
            }
            // The quality frame is visible only when a sprite was found for it.
            _qualityImage.enabled = _qualityImage.sprite != null;
            
            _numberPanel.SetActive(numberPanel);
            _extraPanel.SetActive(data.showExtraPanel);
            
            Used = data.used;
        }

        /// <summary>
        /// Records every new value and clears _force. The callback fires only on a false-to-true
        /// change made by the user. For example, a click on an unselected slot gives value true
        /// with _selected false and _force false, so _onSelect runs. Selected = true from code sets
        /// _force first, so only _selected changes.
        /// </summary>
        private void OnSelected(bool value)
        {
            if (!_selected && value)
            {
                _selected = value;

                if (!_force)
                {
                    _onSelect?.Invoke(this);
                }
            }
            else
            {
                _selected = value;
            }

            _force = false;
        }

        /// <summary>
        /// Resets the slot on disable: the Selected setter deselects it without a callback, the
        /// handler is dropped and the toggle becomes interactable again.
        /// </summary>
        private void OnDisable()
        {
            Selected = false;
            _force = false;
            _onSelect = null;
            CanSelect = true;
        }
    }
}
