/*
 * Holds the bottom panel's references: active and inactive tab sprites, the two tab buttons and
 * their scrollers, the row prefab, the invite button, and text fields, two of which
 * WebGLBottomViewMediator localizes.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Scripts.WebGL
{
  class WebGLBottomView : View
  {
    public Sprite ButtonActive;
    public Sprite ButtonDeactive;

    public Button       Top25Button;
    public Button       FriendsButton;
    public ScrollRect   Top25Scroller;
    public ScrollRect   FriendsScroller;
    public GameObject   ListItemPrefab;
    public Button       InviteButton;

    [Header("Localization")]
    public TextMeshProUGUI Top25ButtonText;
    public TextMeshProUGUI FriendsButtonText;
    public TextMeshProUGUI InviteButtonText;
    public TextMeshProUGUI WinText;
  }
}
