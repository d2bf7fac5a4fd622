/*
 * Holds a string key and value set on the component and reads Value as float, int or bool,
 * returning 0 or false when the text doesn't parse.
 */
using UnityEngine;

namespace Assets.UIExtensions
{
    class UIItemValue : MonoBehaviour
    {
        public string Key = string.Empty;
        public string Value = string.Empty;

        public float GetValueAsFloat() {
            var result = 0f;
            if (!float.TryParse(Value, out result)) {
                result = 0f;
            }
            return result;
        }

        public int GetValueAsInt() {
            var result = 0;
            if (!int.TryParse(Value, out result)) {
                result = 0;
            }
            return result;
        }

        public bool GetValueAsBool() {
            var result = false;
            if (!bool.TryParse(Value, out result)) {
                // Text that is not true or false is read as a number: "1" gives true, while "2" or
                // "abc" gives false.
                result = GetValueAsInt() == 1;
            }
            return result;
        }
    }
}
