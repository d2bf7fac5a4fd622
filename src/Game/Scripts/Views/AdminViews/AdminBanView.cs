/*
 * Inspector references for the admin ban tab: the ban target, duration toggle group, reason and
 * button; an unban field and button; and a user selector popup with its scroller, row prefab and
 * close button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.Views.AdminViews
{
    internal class AdminBanView : Assets.StrangeIoC.scripts.strange.extensions.mediation.impl.View
    {
        [Header("Ban")] 
        public InputField BanInputField;
        public ToggleGroup BanDurationToggleGroup;
        public Button BanButton;
        public InputField BanReasonInputField;
       
   
        [Header("UnBan")] 
        public InputField UnBanInputField;
        public Button UnBanButton;

      
        
        
        [Header("User Selector")]
        public GameObject UserSelector;
        public ScrollRect UserSelectorScroller;
        public GameObject UserSelectorRowPrefab;
        public Button UserSelectorCloseButton;
    }
}
