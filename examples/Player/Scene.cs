// The scene that Unity would load, and the screen as text: what the player and the tests share.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Game.Scripts;
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.Game.Scripts.WebGL;
using Assets.Pisti.Scripts;
using Assets.Pisti.Scripts.Views;
using Assets.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Scene
    {
        static GameObject _canvas, _pisti;

        // The main root (Bootstrap, Canvas with CanvasScaler and Image, the shadow image), Sounds, then the Pişti root
        // (PistiBootstrap; its first child "Pisti" is the root of the table's views) and PistiSounds. A root is built
        // inactive: its Awake starts the context, whose InitCommand needs the view root already there.
        // webgl: the browser build, whose page holds the WebGL container (the table chat and the salon chat window in
        // it) and the bottom bar beside the views.
        public static GameObject Build(string configUrl, bool webgl = false)
        {
            Host.Prefab = Prefab;
            var root = new GameObject("Main");
            root.SetActive(false);
            _canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(Image));
            _canvas.transform.SetParent(root.transform, false);
            var shadow = new GameObject("Shadow", typeof(Image));
            shadow.transform.SetParent(_canvas.transform, false);
            var bootstrap = root.AddComponent<Bootstrap>();
            bootstrap.ConfigURL = configUrl;
            bootstrap.ShadowImage = shadow.GetComponent<Image>();

            if (webgl)
            {
                Application.platform = RuntimePlatform.WebGLPlayer;
                var page = Prefab<WebGLContainerView>(_canvas);
                Prefab<WebGLGameChatView>(page.ChatContainer);
                Prefab<WebGLIngameRoomChatView>(page.gameObject);
                Prefab<WebGLBottomView>(_canvas);
            }
            Prefab<Sounds>();
            root.SetActive(true);

            var pistiRoot = new GameObject("PistiMain");
            pistiRoot.SetActive(false);
            _pisti = new GameObject("Pisti", typeof(Canvas));
            _pisti.transform.SetParent(pistiRoot.transform, false);
            pistiRoot.AddComponent<PistiBootstrap>();
            Prefab<PistiSounds>();
            pistiRoot.SetActive(true);
            return root;
        }

        // A scene object filled like a prefab's (its clips are blank assets, not null).
        static T Prefab<T>(GameObject parent = null) where T : Component
        {
            var go = Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name), parent?.transform);
            go.name = typeof(T).Name;
            return go.AddComponent<T>();
        }

        // What the prefabs hold beyond their fields (Host.Prefab).
        static void Prefab(Component c)
        {
            // The table's seat sides.
            if (c is Assets.Game.Scripts.Views.IngameView table)
            {
                table.PlayerBottom.Position = IngamePlayerPosition.Bottom;
                table.PlayerRight.Position = IngamePlayerPosition.Right;
                table.PlayerLeft.Position = IngamePlayerPosition.Left;
            }
            // The table's chat panel is its chat view's own object: the view hides itself, the chat button shows the panel.
            if (c is Assets.Game.Scripts.Views.IngameView t && t.ChatPanel.gameObject != t.ChatPanelView.gameObject)
            {
                Object.DestroyImmediate(t.ChatPanel.gameObject);
                t.ChatPanel = t.ChatPanelView.GetComponent<RectTransform>();
            }
            // The lobby carousel's drag blocker lies over it, not among its salon cards.
            if (c is Assets.Game.Scripts.Views.HomeViews.LobbyContainerView lobby) lobby.Disabler.transform.SetParent(lobby.transform.parent, false);
            // The home's top right buttons carry their views.
            if (c is Assets.Game.Scripts.Views.HomeView home)
            {
                home.FortuneWheelButton.gameObject.AddComponent<Assets.Game.Scripts.Views.FortuneWheelViews.FortuneWheelButtonView>();
                home.RewardedVideoButton.gameObject.AddComponent<Assets.Game.Scripts.Views.RewardedVideoViews.RewardedVideoButtonView>();
            }
            // The colour picker, hidden until the colours button shows it; its buttons, one palette for the nick and the text colours,
            // in button order.
            if (c is Assets.Game.Scripts.Views.SettingsView settings)
            {
                settings.ColorPickerContainer.gameObject.SetActive(false);
                foreach (var buttons in new[] { settings.NickColorButtons, settings.TextColorButtons })
                    for (int i = 0; i < buttons.Length; i++) buttons[i].Value = Palette[i % Palette.Length];
                Under(settings.ColorPickerContainer.gameObject, settings.NickColorButtons.Concat(settings.TextColorButtons)
                    .Append<Component>(settings.NickColorSelectIndicator).Append(settings.TextColorSelectIndicator)
                    .Append(settings.NickColorText).Append(settings.TextColorText).ToArray());
            }
            // Controls that their container shows or hides sit in it.
            if (c is Assets.Game.Scripts.Views.FortuneWheelView wheel)
                Under(wheel.ExtraRollContainer.gameObject, wheel.YesButton, wheel.NoButton, wheel.ExtraRollYesButtonText, wheel.ExtraRollNoButtonText,
                    wheel.ExtraRollTitleText, wheel.ExtraRollDescriptionText);
            if (c is Assets.Game.Scripts.Views.PurchaseView purchase)
                Under(purchase.VIPFeaturesContainer, purchase.VIPFeaturesCloseButton, purchase.ChipShieldText, purchase.LimitlessRoomsText,
                    purchase.VisibilityText, purchase.ColorsText, purchase.ChatText, purchase.AlertsText);
            if (c is Assets.Game.Scripts.Views.ProfileView card)
            {
                Under(card.VIPInfo, card.VIPText);
                Under(card.VIPOwnInfo, card.VIPTimeLeftText);
                Under(card.ProfilePictureAlert.gameObject, card.ProfilePictureAlertText);
            }
            if (c is Assets.Game.Scripts.Views.RoomView closing) Under(closing.WebGLCloseContainer, closing.WebGLCloseButton);
            if (c is Assets.Game.Scripts.Views.RoomViews.RoomUserListItemView row) Under(row.GameContainer, row.GameNumberText);
            // The salon's and the table's "Özel Sohbet" button (only its text is a field).
            if (c is Assets.Game.Scripts.Views.IngameView || c is Assets.Game.Scripts.Views.RoomView)
                new GameObject("PrivateChatButton", typeof(Image), typeof(Button), typeof(Assets.Game.Scripts.Views.PrivateChatViews.PrivateChatButtonView)).transform.SetParent(c.transform, false);
            // The salon's table and user list rows are prefab assets (out of the scene) with their views, so a row's view
            // starts once its table or user is given.
            if (c is Assets.Game.Scripts.Views.RoomView salon) Asset(salon.RoomItemPrefab, typeof(Assets.Game.Scripts.Views.RoomViews.RoomListItemView));
            if (c is Assets.Game.Scripts.Views.RoomViews.RoomUserListView users) Asset(users.ItemPrefab, typeof(Assets.Game.Scripts.Views.RoomViews.RoomUserListItemView));
            // Each capture pile of the board starts with its pişti container.
            if (c is Assets.Pisti.Scripts.Views.IngameView board)
                foreach (var stack in new[] { board.BottomCardStack, board.TopCardStack, board.RightCardStack })
                    new GameObject("PistiContainer") { tag = "PistiContainer" }.transform.SetParent(stack, false);
            // The admin panel's tabs carry their views; the profile's moderation panel is a prefab asset with its view, whose
            // user is given before it starts. Durations in minutes, reasons, privilege ids.
            if (c is Assets.Game.Scripts.Views.AdminView admin)
            {
                admin.TabBan.AddComponent<Assets.Game.Scripts.Views.AdminViews.AdminBanView>();
                admin.TabIPBan.AddComponent<Assets.Game.Scripts.Views.AdminIPBanView>();
                admin.TabUser.AddComponent<Assets.Game.Scripts.Views.AdminViews.AdminUserView>();
                admin.TabPrivilege.AddComponent<Assets.Game.Scripts.Views.AdminViews.AdminPrivilegeView>();
                admin.TabRoom.AddComponent<Assets.Game.Scripts.Views.AdminViews.AdminRoomView>();
                admin.TabMarquee.AddComponent<Assets.Game.Scripts.Views.AdminViews.AdminMarqueeView>();
                // The tabs are hidden until the panel shows the one chosen.
                foreach (var tab in new[] { admin.TabBan, admin.TabIPBan, admin.TabUser, admin.TabPrivilege, admin.TabRoom, admin.TabMarquee }) tab.SetActive(false);
            }
            string[] minutes = { "60", "1440", "4320", "10080", "43200", "59999940" };
            if (c is Assets.Game.Scripts.Views.AdminViews.AdminBanView ban)
            {
                Toggles(ban.BanDurationToggleGroup, minutes);
                Under(ban.UserSelector, ban.UserSelectorScroller, ban.UserSelectorCloseButton);
            }
            if (c is Assets.Game.Scripts.Views.AdminViews.AdminPrivilegeView level) Toggles(level.LevelToggleGroup, "0", "3", "4", "5", "6", "7", "8");
            if (c is Assets.Game.Scripts.Views.AdminViews.AdminRoomView room)
            {
                Under(room.HideFromListsContainer, room.HideFromListsSwitcher);
                Under(room.BulkUnbanContainer, room.AdminUsernameInputField, room.UnBanButton);
            }
            if (c is Assets.Game.Scripts.Views.ProfileView profile)
            {
                var assets = new GameObject("Assets");
                assets.SetActive(false);
                profile.AdminPanelPrefab.transform.SetParent(assets.transform, false);
                profile.AdminPanelPrefab.AddComponent<Assets.Game.Scripts.Views.ProfileViews.ProfileAdminPanelView>();
            }
            if (c is Assets.Game.Scripts.Views.ProfileViews.ProfileAdminPanelView panel)
            {
                Toggles(panel.TimeToggleGroup, minutes.Append("ip").ToArray());
                Toggles(panel.ReasonToggleGroup, "Küfür", "Hakaret", "Siyaset", "Diğer");
                Under(panel.ContainerChatKick, panel.ContainerChat.transform, panel.ContainerKick.transform);
                Under(panel.ContainerChat, panel.BlockRoomChatSwitcher, panel.BlockRoomChatSwitcherText, panel.BlockAllChatSwitcher, panel.BlockAllChatSwitcherText);
                Under(panel.ContainerKick, panel.KickButton, panel.KickButtonText, panel.KickInfoText);
                Under(panel.ContainerChip, panel.ContainerChipAdd.transform, panel.ContainerChipSet.transform);
                Under(panel.ContainerChipAdd, panel.ChipsAddButton, panel.ChipsAddButtonText, panel.ChipsAddLabel, panel.ChipsAddInfoText);
                Under(panel.ContainerChipSet, panel.ChipsSetButton, panel.ChipsSetButtonText, panel.ChipsSetLabel, panel.ChipsSetInfoText);
                Under(panel.ContainerBan, panel.TimeToggleGroup, panel.ReasonToggleGroup, panel.BanButton, panel.BanButtonText);
            }
            // The browser layout's rows and lines are prefab assets; the bottom bar's row with its view.
            if (c is WebGLBottomView bar) Asset(bar.ListItemPrefab, typeof(Assets.Game.Scripts.WebGL.BottomViews.WebGLBottomListItemView));
            if (c is WebGLGameChatView side)
            {
                Asset(side.MessagePrefab, typeof(TextMeshProUGUI));
                Asset(side.UserPrefab, typeof(Assets.Game.Scripts.Views.IngameViews.IngameChatUserItemView));
            }
            if (c is WebGLIngameRoomChatView window) Asset(window.MessagePrefab, typeof(TextMeshProUGUI));
            // The create form's toggles, each named after the value of its UIItemValue, the first of a group on.
            if (!(c is CreateGameView form)) return;
            Toggles(form.TypeToggleGroup, "2", "4");
            Toggles(form.TimeToggleGroup, "0", "15");
            Toggles(form.ScoreToggleGroup, "101", "151");
        }

        // The colour picker's palette: black, red, green, blue, orange, purple, teal, olive, magenta, maroon, navy, grey, azure.
        static readonly Color[] Palette = new[] { (0, 0, 0), (1, 0, 0), (0, .5f, 0), (0, 0, 1), (1, .5f, 0), (.5f, 0, .5f), (0, .5f, .5f),
            (.5f, .5f, 0), (1, 0, 1), (.5f, 0, 0), (0, 0, .5f), (.5f, .5f, .5f), (0, .5f, 1) }.Select(v => new Color(v.Item1, v.Item2, v.Item3)).ToArray();

        // A section's controls sit in its container, which the mediator shows or hides.
        static void Under(GameObject container, params Component[] parts)
        {
            foreach (Component part in parts) part.transform.SetParent(container.transform, false);
        }

        // A prefab asset: out of the scene (under an inactive object), with its view.
        static void Asset(GameObject prefab, System.Type view)
        {
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            prefab.transform.SetParent(assets.transform, false);
            prefab.AddComponent(view);
        }

        static void Toggles(ToggleGroup group, params string[] values)
        {
            foreach (string value in values)
            {
                var toggle = new GameObject(value, typeof(Toggle), typeof(UIItemValue));
                toggle.transform.SetParent(group.transform, false);
                toggle.GetComponent<UIItemValue>().Value = value;
                toggle.GetComponent<Toggle>().isOn = value == values[0];
            }
        }

        // The screen's top objects: the main canvas's children, then the Pişti views' root.
        static IEnumerable<GameObject> Top() => _canvas.transform.Cast<Transform>().Select(t => t.gameObject).Append(_pisti);

        // The active object at a '/'-separated path from the top objects, or null.
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> children = Top();
            GameObject go = null;
            foreach (string name in path.Split('/'))
            {
                // "Name#2" is the second active object of that name (as Show tells them apart).
                string[] n = name.Split('#');
                go = children.Where(c => c.activeInHierarchy && c.name == n[0]).ElementAtOrDefault(n.Length > 1 ? int.Parse(n[1]) - 1 : 0);
                if (go == null) return null;
                children = go.transform.Cast<Transform>().Select(t => t.gameObject);
            }
            return go;
        }

        // The text an object shows (Text, TextMeshProUGUI or InputField), or null.
        public static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : TextOf(go);
        }

        static string TextOf(GameObject go) => Get<InputField>(go)?.text ?? Get<Text>(go)?.text ?? Get<TextMeshProUGUI>(go)?.text;

        // Presses the object as a tap would: its Button, its Toggle, or its pointer handlers. Returns an error or null.
        public static string Click(string path)
        {
            GameObject go = Find(path);
            if (go == null) return "no active object at " + path;
            var selectable = Get<Selectable>(go);
            if (selectable != null && !selectable.interactable) return path + " is not interactable";
            var handlers = go.GetComponents<MonoBehaviour>();
            var data = new PointerEventData();
            foreach (var h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in handlers.OfType<IPointerClickHandler>()) h.OnPointerClick(data);
            if (selectable is Button button) button.onClick.Invoke();
            else if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
            else if (!handlers.Any(h => h is IPointerDownHandler || h is IPointerUpHandler || h is IPointerClickHandler)) return path + " takes no clicks";
            return null;
        }

        // Types into an InputField and ends the edit (with the native box's return key where there is one).
        public static string Type(string path, string text)
        {
            GameObject go = Find(path);
            var input = go == null ? null : Get<InputField>(go);
            if (input == null) return "no active input field at " + path;
            input.text = text;
            input.onEndEdit.Invoke(text);
            Get<NativeEditBox>(go)?.PressReturn();
            return null;
        }

        // Reads a component without the placeholder's adding of a missing one.
        static T Get<T>(GameObject go) where T : class => go.GetComponents<T>().FirstOrDefault();

        // The active UI from the top objects as an indented tree with the texts and the controls' states.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Top()) Show(go, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            // The second and later active siblings of one name are shown as "Name#2", "Name#3", ...
            int n = go.transform.parent == null ? 1 : go.transform.parent.Cast<Transform>().TakeWhile(t => t != go.transform).Count(t => t.gameObject.activeInHierarchy && t.name == go.name) + 1;
            if (n > 1) sb.Append('#').Append(n);
            string text = TextOf(go);
            if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (Get<InputField>(go) != null) sb.Append(" [input]");
            if (Get<Toggle>(go) is Toggle toggle) sb.Append(toggle.isOn ? " [on]" : " [off]");
            if (Get<UISwitcher>(go) is UISwitcher switcher) sb.Append(switcher.Checked ? " [on]" : " [off]");
            if (Get<Button>(go) is Button button) sb.Append(button.interactable ? " [button]" : " [button, not interactable]");
            else if (go.GetComponents<MonoBehaviour>().Any(h => h is IPointerClickHandler || h is IPointerDownHandler || h is IPointerUpHandler)) sb.Append(" [pointer]");
            sb.AppendLine();
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, sb);
        }
    }
}
