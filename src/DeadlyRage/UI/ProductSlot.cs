/*
 * Shows one IMarketProduct in a toggle slot of a market list: an icon, a discount badge through a
 * LocalizedText parameter, a quality frame, a count as plain text or in a panel, and a dimmed used
 * state. Init takes all of its state from a ProductSlotInitData, including the callback,
 * availability and toggle group, so each reuse must pass a complete set. OnSelected raises the
 * callback only for false-to-true changes made by the user, not through the Selected setter.
 * OnDisable clears selection, the callback and the quality frame.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace TorvaRio.DeadlyRage.UI
{
    public class ProductSlot : MonoBehaviour
    {
        /// <summary>
        /// Half grey, multiplied into the icon while Used is true.
        /// </summary>
        private static readonly Color UsedColor = new Color(0.5f, 0.5f, 0.5f);
        
        [FormerlySerializedAs("image")] [SerializeField]
        private Image _image;
        [FormerlySerializedAs("extraPanel")] [SerializeField]
        private GameObject _extraPanel;
        [FormerlySerializedAs("extraText")] [SerializeField]
        private LocalizedText _extraText;
        [FormerlySerializedAs("numberText")] [SerializeField] 
        private Text _numberText;
        [FormerlySerializedAs("numberPanel")] [SerializeField]
        private GameObject _numberPanel;
        [FormerlySerializedAs("numberPanelText")] [SerializeField]
        private Text _numberPanelText;
        [FormerlySerializedAs("qualityImage")] [SerializeField]
        private Image _qualityImage;
        [FormerlySerializedAs("usedPanel")] [SerializeField]
        private GameObject _usedPanel;
        
        private Toggle _toggle;
        private RectTransform _rectTransform;
        /// <summary>
        /// True only while the Selected setter changes the toggle, so OnSelected does not raise the
        /// callback for it.
        /// </summary>
        private bool _force;
        private Action<ProductSlot> _onSelect;

        /// <summary>
        /// These attributes show the runtime state in the Odin inspector as read-only values.
        /// </summary>
        [Sirenix.OdinInspector.ShowInInspector, ReadOnly]
        private IMarketProduct _product;
        [Sirenix.OdinInspector.ShowInInspector, ReadOnly]
        private bool _available;
        [Sirenix.OdinInspector.ShowInInspector, ReadOnly]
        private bool _selected;
        
        public bool Used
        {
            set
            {
                _image.color = value ? UsedColor : Color.white;
                _usedPanel.SetActive(value);
            }
        }

        public RectTransform RectTransform => _rectTransform;
        
        public bool Available => _available;

        public bool Selected
        {
            get => _selected;
            set
            {
                // Reset here as well, because assigning the value the toggle already has raises no
                // change event.
                _force = true;
                _toggle.isOn = value;
                _force = false;
            }
        }
        
        public IMarketProduct Product => _product;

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
        public void Init(ProductSlotInitData data)
        {
            Used = data.used;
            _product = data.product;

            _onSelect = data.onSelect;

            _available = data.available;

            _toggle.interactable = data.available;

            _toggle.group = data.toggleGroup;
            
            bool extraPanel = false;
            
            if (_product != null)
            {

                _image.sprite = _product.Icon;
                _image.SetNativeSize();

                // A nonzero discount shows the badge. Passing true forces the badge text to
                // localize with the new value at once.
                if (_product.Discount != 0)
                {
                    extraPanel = true;
                    _extraText.SetParameterValue("value", _product.Discount, true);
                }
            }
            else
            {
                _image.sprite = null;
                // With no product there is no sprite, so the image is collapsed to zero size.
                _image.rectTransform.sizeDelta = Vector2.zero;
            }
            _extraPanel.SetActive(extraPanel);

            _qualityImage.sprite = data.qualitySprite;
            // The quality frame is visible only when a sprite was supplied.
            _qualityImage.enabled = _qualityImage.sprite != null;

            SetNumber(data);
        }

        private void SetNumber(ProductSlotInitData data)
        {
            // Off clears the plain text and hides the panel. Text writes the number as plain text
            // with the panel hidden. Panel shows the number in the panel and clears the plain
            // text. Any other value throws.
            switch (data.numberType)
            {
                case MarketProductNumberType.Off:
                    _numberPanel.gameObject.SetActive(false);
                    _numberText.text = string.Empty;
                    break;
                case MarketProductNumberType.Text:
                    _numberPanel.gameObject.SetActive(false);
                    _numberText.text = data.number.ToString();
                    break;
                case MarketProductNumberType.Panel:
                    _numberPanel.gameObject.SetActive(true);
                    _numberPanelText.text = data.number.ToString();
                    _numberText.text = string.Empty;
                    break;
                default:
                    throw new Exception();
            }
        }

        private void OnSelected(bool value)
        {
            // The callback fires only when the slot goes from unselected to selected with _force
            // clear. Every new value is still recorded, and _force is cleared afterwards.
            if (!_selected && value && !_force)
            {
                _selected = value;
                _onSelect?.Invoke(this);
            }
            else
            {
                _selected = value;
            }

            _force = false;
        }

        private void OnDisable()
        {
            Selected = false;
            _force = false;
            _onSelect = null;
            // The quality frame stays hidden until the next Init sets a sprite.
            _qualityImage.enabled = false;
        }
    }
    
    /// <summary>
    /// A class, so unset fields default to null, false or 0. For example, numberType falls back to
    /// its default enum value.
    /// </summary>
    public class ProductSlotInitData
    {
        public bool used;
        public IMarketProduct product;
        public bool available;
        public Action<ProductSlot> onSelect;
        public Sprite qualitySprite;
        public MarketProductNumberType numberType;
        public int number;
        public ToggleGroup toggleGroup;
    }
}
