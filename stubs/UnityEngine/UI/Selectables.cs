// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, InputField, Slider, Scrollbar, Dropdown): state and events; the host presses them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    // A toggle belongs to the nearest ToggleGroup above it; turning it on turns the others of that group off.
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                // Changing isOn raises no change event in this stub, unlike Unity's Toggle, which
                // invokes onValueChanged.
                m_IsOn = value;
                ToggleGroup group = Group;
                if (value && group != null)
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>(true))
                        if (other != this && other.Group == group) other.isOn = false;
            }
        }

        internal ToggleGroup Group => transform.parent == null ? null : transform.parent.GetComponentInParent<ToggleGroup>();
    }

    public class ToggleGroup : MonoBehaviour
    {
        public IEnumerable<Toggle> ActiveToggles() =>
            GetComponentsInChildren<Toggle>().Where(t => t.isOn && t.Group == this);
    }

    public class InputField : Selectable
    {
        public string text = "";
        public Graphic placeholder;
        public Text textComponent;
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public int numberOfSteps;

        /// <summary>
        /// numberOfSteps is ignored in this stub and the value is only clamped to 0..1, unlike
        /// Unity, which also snaps it to the nearest step when numberOfSteps is above 1.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    // A click opens the option list: a ScrollRect child "DropdownList" with a button "Item<i>" per option; picking one sets
    // value and closes the list.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void OnPointerClick(PointerEventData eventData)
        {
            var list = new GameObject("DropdownList", typeof(ScrollRect));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item" + i, typeof(Button), typeof(Text));
                item.transform.SetParent(list.transform, false);
                item.GetComponent<Text>().text = options[i].text;
                item.GetComponent<Button>().onClick.AddListener(() => { value = index; Destroy(list); });
            }
        }
    }
}
