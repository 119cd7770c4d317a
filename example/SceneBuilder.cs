/*
 * Builds the objects the player loads: a root carrying MainLogic, a game canvas holding the jigsaw
 * panel, buttons, reward layers and a loading spinner, a separate root for dialogs, and two
 * templates registered under Resources paths. Node makes each object at a local position under its
 * parent, and Label, Picture and Clickable add a Text, Image or Button, so nested calls make a
 * child and wire it in one step. Buttons are bound to handlers of components made earlier in the
 * same method, so a component must exist before the button that calls it. Art and sound are blank
 * textures, sprites and one-sample clips.
 */
using System.Collections.Generic;
using Dialogs.GameDataNetworkError;
using Dialogs.MoneyReceived;
using Dialogs.MoneyReward;
using Dialogs.Withdraw;
using GARTALIO;
using Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Widgets;

namespace Example
{
    /// <summary>
    /// Builds the scene Unity would load, its templates and its Resources, with blank placeholders
    /// for art and sound. World units as in a camera canvas: a piece is 3.2 units wide.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Width and height of one piece in world units; big slots sit exactly one size apart and
        /// carry colliders of this size, so the four board slots tile a square 6.4 units across.
        /// </summary>
        private const float PieceSize = 3.2f;

        public static void Build()
        {
            var main = Node(null, "Main");
            var mainLogic = main.AddComponent<MainLogic>();
            mainLogic.texInnerPatterns = new List<Texture2D> { new Texture2D(640, 640), new Texture2D(640, 640) };
            // The template object is made first; the Image and MoneyReceivedEffect then go on the
            // object MakeTemplate returned, which is the one stored in the field.
            mainLogic.prefabMoneyReceivedEffect = Player.MakeTemplate(Node(null, "MoneyReceivedEffect"));
            mainLogic.prefabMoneyReceivedEffect.AddComponent<Image>();
            mainLogic.prefabMoneyReceivedEffect.AddComponent<MoneyReceivedEffect>();
            main.AddComponent<GartaLioCallback>().mainLogic = mainLogic;

            var canvas = Node(null, "GameCanvas");
            BuildGamePanel(Node(canvas, "JigsawGamePanel"));

            Clickable(Node(canvas, "BtnGoToLevel", 0, -8), mainLogic.OnBtnGoToLevelClick);

            // Children of the bar are placed locally: the icon at -1.5 lands at world (-5.5, 9),
            // the button at (-2, 9), and its Dot at (-1.5, 9.5).
            var withdrawBar = Node(canvas, "WithdrawBar", -4, 9);
            Label(withdrawBar, "Text");
            Picture(withdrawBar, "MoneyIcon", -1.5f, 0);
            var btnWithdraw = Clickable(Node(withdrawBar, "Btn", 2, 0), mainLogic.OnBtnWithdrawClick);
            Picture(btnWithdraw.gameObject, "Dot", 0.5f, 0.5f);

            // The three reward buttons share the right column at x 6, three units apart at y 4, 1
            // and -2.
            var cdReward = Node(canvas, "BtnCdReward", 6, 4);
            // Clickable returns the Button, so its gameObject is the Btn node just made, and the
            // Counter label becomes a child of that button.
            Label(Clickable(Node(cdReward, "Btn"), mainLogic.OnBtnCdRewardClick).gameObject, "Counter");
            Node(cdReward, "Effect").AddComponent<BtnCdRewardEffect>();

            var dailyDividend = Node(canvas, "BtnDailyDividend", 6, 1);
            Label(Clickable(Node(dailyDividend, "Btn"), mainLogic.OnBtnDailyDividendClick).gameObject, "Amount");
            Node(dailyDividend, "Effect").AddComponent<BtnDailyDividendEffect>();
            Picture(dailyDividend, "Guide", -1.5f, 0).gameObject.AddComponent<GUITargetGuide>();

            var luckyReward = Clickable(Node(canvas, "BtnLuckyReward", 6, -2), mainLogic.OnBtnLuckyRewardClick);
            luckyReward.gameObject.AddComponent<BtnLuckyRewardEffect>();

            var treasureBoxLayer = Node(canvas, "TreasureBoxLayer");
            treasureBoxLayer.AddComponent<TreasureBoxLayer>();
            Clickable(Node(Node(treasureBoxLayer, "BtnBase", -7, 5.5f), "Btn"), mainLogic.OnBtnTreasureBoxClick);
            Node(treasureBoxLayer, "InitPosition", -7, 5.5f);
            var positions = Node(treasureBoxLayer, "Positions");
            // Three target points: x = i * 3 - 3 gives -3, 0 and 3, and y = 5.5 + i % 2 gives 5.5,
            // 6.5 and 5.5, so the middle one is raised.
            for (var i = 0; i < 3; i++)
            {
                Node(positions, "P" + i, i * 3 - 3, 5.5f + i % 2);
            }

            var floatRewardLayer = Node(canvas, "FloatRewardLayer");
            for (var i = 0; i < 3; i++)
            {
                // Same x values as the treasure positions, on the row y 8; each FloatReward's own
                // OnBtnClick is bound to a Button on its own object, so each float handles its own
                // click.
                var floatReward = Node(floatRewardLayer, "Float" + i, i * 3 - 3, 8).AddComponent<FloatReward>();
                Clickable(floatReward.gameObject, floatReward.OnBtnClick);
            }

            Node(canvas, "MoneyReceivedEffectLayer");
            Picture(Node(canvas, "LoadingGameData"), "Spinner").gameObject.AddComponent<Loading>();

            var dialogs = Node(null, "DialogContainer");
            BuildMessageDialogs(dialogs);
            BuildWithdrawDialog(dialogs);

            BuildResources();
        }

        /// <summary>
        /// Lays out the panel: a 2 by 2 board of big slots with matching halos, four pieces in a
        /// row of small slots below, two empty layers, and six twinkles over the board.
        /// </summary>
        private static void BuildGamePanel(GameObject panel)
        {
            panel.AddComponent<JigsawGamePanel>();
            Label(panel, "Level", 0, 8);
            var table = Node(panel, "Table", 0, 2);
            Picture(table, "Background");
            var bigSlots = Node(table, "Slots");
            // The halo layer sits at the table's position (0, 2), and each halo takes its slot's
            // local x and y, so halo i lies exactly over big slot i.
            var halos = Node(panel, "HaloEffectLayer", 0, 2);
            for (var i = 0; i < 4; i++)
            {
                // Slot i*2+j is at column j, row i from the bottom, as the picture is cut.
                float x = (i % 2 - 0.5f) * PieceSize, y = (i / 2 - 0.5f) * PieceSize;
                // Integer division in i / 2 gives rows 0, 0, 1, 1: slot 0 lands at (-1.6, -1.6),
                // slot 1 at (1.6, -1.6) and slot 3 at (1.6, 1.6); a collider one piece square
                // means neighbours meet edge to edge.
                Node(bigSlots, "BigSlot" + i, x, y).AddComponent<BoxCollider2D>().size = new Vector2(PieceSize, PieceSize);
                var halo = Node(halos, "Halo" + i, x, y);
                halo.AddComponent<JigsawPieceHaloEffect>();
                Picture(halo, "Halo");
            }
            var cameraEffect = Node(table, "CameraEffect");
            Picture(cameraEffect, "Photo");
            Picture(cameraEffect, "Flash");

            var smallSlots = Node(Node(panel, "Box", 0, -4.5f), "Slots");
            for (var i = 0; i < 4; i++)
            {
                // Small slots sit at x = (i - 1.5) * 2.4, that is -3.6, -1.2, 1.2 and 3.6; piece i
                // starts inside small slot i.
                var piece = Node(Node(smallSlots, "SmallSlot" + i, (i - 1.5f) * 2.4f, 0), "Piece" + i);
                piece.AddComponent<JigsawPiece>();
                piece.AddComponent<BoxCollider2D>().size = new Vector2(PieceSize, PieceSize);
                var image = Node(piece, "Image");
                // The five parts hang under one Image node, apart from the Halo below, which hangs
                // on the piece itself.
                foreach (var part in new[] { "Center", "BorderLeft", "BorderBottom", "BorderRight", "BorderTop" })
                {
                    Picture(image, part);
                }
                Picture(piece, "Halo");
            }

            Node(panel, "MovingLayer");
            Node(panel, "DraggingLayer");
            var twinkles = Node(panel, "TwinkleEffectLayer", 0, 2);
            for (var i = 0; i < 6; i++)
            {
                // Columns from i % 3 * 2 - 2 are -2, 0 and 2; rows from i / 3 * 3 - 1.5 are -1.5
                // for twinkles 0 to 2 and 1.5 for 3 to 5, so at the layer's y 2 they lie at world
                // y 0.5 and 3.5.
                var twinkle = Node(twinkles, "Twinkle" + i, i % 3 * 2 - 2, i / 3 * 3 - 1.5f);
                twinkle.AddComponent<Image>();
                twinkle.AddComponent<TwinkleEffect>();
            }
        }

        /// <summary>
        /// Each message dialog is set inactive as soon as it is made, then gets its dialog
        /// component, and its close button is bound to that component's handler.
        /// </summary>
        private static void BuildMessageDialogs(GameObject dialogs)
        {
            var networkError = Node(dialogs, "DialogGameDataNetworkError");
            networkError.SetActive(false);
            var networkErrorDialog = networkError.AddComponent<DialogGameDataNetworkError>();
            var networkErrorBackground = Node(networkError, "Background");
            Label(networkErrorBackground, "Message");
            Label(Clickable(Node(networkErrorBackground, "BtnClose"), networkErrorDialog.OnBtnCloseClick).gameObject, "Text");

            var moneyReward = Node(dialogs, "DialogMoneyReward");
            moneyReward.SetActive(false);
            var moneyRewardDialog = moneyReward.AddComponent<DialogMoneyReward>();
            Picture(moneyReward, "Dim");
            var moneyRewardBackground = Picture(moneyReward, "Background").gameObject;
            Clickable(Node(moneyRewardBackground, "BtnOpenAd"), moneyRewardDialog.OnBtnOpenAdClick);
            Clickable(Node(moneyRewardBackground, "BtnClose"), moneyRewardDialog.OnBtnCloseClick);

            var moneyReceived = Node(dialogs, "DialogMoneyReceived");
            moneyReceived.SetActive(false);
            var moneyReceivedDialog = moneyReceived.AddComponent<DialogMoneyReceived>();
            Picture(moneyReceived, "MoneyIcon", 0, 1);
            Label(moneyReceived, "MoneyAmount");
            Clickable(Node(moneyReceived, "BtnClose"), moneyReceivedDialog.OnBtnCloseClick);
        }

        /// <summary>
        /// The tab colours and sprites go on the component before any child is made; the dialog
        /// starts inactive.
        /// </summary>
        private static void BuildWithdrawDialog(GameObject dialogs)
        {
            var withdraw = Node(dialogs, "DialogWithdraw");
            withdraw.SetActive(false);
            var dialog = withdraw.AddComponent<DialogWithdraw>();
            dialog.colorCashTabTextActivated = new Color(1, 0.3f, 0.2f);
            dialog.colorCashTabTextNormal = new Color(0.4f, 0.4f, 0.4f);
            dialog.sprCashTabBackgroundActivated = Blank("tabActivated");
            dialog.sprCashTabBackgroundNormal = Blank("tabNormal");

            var background = Node(withdraw, "Background");
            var amountBar = Node(background, "AmountBar");
            Label(amountBar, "TextCoin");
            Label(amountBar, "TextRMB");
            Label(Clickable(Node(background, "BtnBindWx"), dialog.OnBtnWxBindClick).gameObject, "Text");
            var tabBar = Node(background, "CashTabBar");
            var cashBar = Node(background, "CashBar");
            var arrowBar = Node(cashBar, "ArrowBar");
            var contentBar = Node(cashBar, "ContentBar");
            var cashChild = CashChildTemplate();
            for (var i = 0; i < 2; i++)
            {
                // A copy for each pass: without it the lambda would capture the loop variable i
                // itself, which ends at 2, and both tabs would call OnTabSelected(2).
                var position = i;
                var tab = Picture(tabBar, "Tab" + i).gameObject;
                Label(Clickable(tab, () => dialog.OnTabSelected(position)).gameObject, "Text");
                Picture(arrowBar, "Arrow" + i);
                Node(contentBar, "Content" + i).AddComponent<CashContent>().prefabCashChild = cashChild;
            }
            Clickable(Node(background, "BtnCash"), dialog.OnBtnCashClick);
            Clickable(Node(background, "BtnRecords"), dialog.OnBtnRecordsClick);
            Clickable(Node(background, "BtnClose"), dialog.OnBtnCloseClick);

            // Not deactivated itself; as a child of the withdraw dialog it stays inactive in the
            // hierarchy for as long as that dialog is inactive.
            var records = Node(withdraw, "DialogWithdrawRecords");
            var recordsDialog = records.AddComponent<DialogWithdrawRecords>();
            recordsDialog.prefabRecordChild = RecordChildTemplate();
            Node(Node(Node(records, "List"), "Viewport"), "Content");
            Clickable(Node(records, "BtnClose"), recordsDialog.OnBtnCloseClick);
        }

        /// <summary>
        /// The Background is both an image and the row's button, bound to the template's own
        /// CashChild; the four sprites are set before any child is made.
        /// </summary>
        private static GameObject CashChildTemplate()
        {
            var template = Player.MakeTemplate(Node(null, "CashChild"));
            var cashChild = template.AddComponent<CashChild>();
            cashChild.sprCashChildBackgroundActivated = Blank("cashActivated");
            cashChild.sprCashChildBackgroundActivated2 = Blank("cashActivated2");
            cashChild.sprCashChildBackgroundNormal = Blank("cashNormal");
            cashChild.sprCashChildBackgroundNormal2 = Blank("cashNormal2");
            var background = Picture(template, "Background").gameObject;
            Clickable(background, cashChild.OnBtnBackgroundClick);
            Label(background, "TextAmount");
            Label(background, "TextCount");
            return template;
        }

        private static GameObject RecordChildTemplate()
        {
            var template = Player.MakeTemplate(Node(null, "RecordChild"));
            var recordChild = template.AddComponent<RecordChild>();
            recordChild.sprStatusPass = Blank("statusPass");
            recordChild.sprStatusDoing = Blank("statusDoing");
            recordChild.sprStatusRefuse = Blank("statusRefuse");
            ((RectTransform)template.transform).sizeDelta = new Vector2(600, 120);
            var background = Node(template, "Background");
            Label(background, "Date");
            Label(background, "Amount");
            Label(background, "Message");
            Picture(background, "Status");
            return template;
        }

        /// <summary>
        /// The Toast template is never registered itself; it is reached only through the
        /// ToastManager's prefabToast.
        /// </summary>
        private static void BuildResources()
        {
            var toast = Player.MakeTemplate(Node(null, "Toast"));
            toast.AddComponent<Image>();
            toast.AddComponent<Toast>();
            Label(toast, "Text");
            var toastManager = Player.MakeTemplate(Node(null, "ToastManager"));
            toastManager.AddComponent<ToastManager>().prefabToast = toast;
            Player.AddResource("Prefabs/Widgets/ToastManager", toastManager);

            var soundManager = Player.MakeTemplate(Node(null, "SoundManager"));
            soundManager.AddComponent<AudioSource>();
            var sounds = soundManager.AddComponent<SoundManager>();
            // Fills every public field of SoundManager, static ones included, with a one-sample
            // clip named after the field, so each field must accept an AudioClip or SetValue
            // throws; playing such a clip then logs its field's name.
            foreach (var field in typeof(SoundManager).GetFields())
            {
                field.SetValue(sounds, AudioClip.Create(field.Name, 1, 1, 44100, false));
            }
            Player.AddResource("Prefabs/Widgets/SoundManager", soundManager);
        }

        /// <summary>
        /// Each new GameObject registers itself as a scene root when it is constructed; with a
        /// parent it is then moved under it. The x and y are always local, so with no parent they
        /// are world units.
        /// </summary>
        private static GameObject Node(GameObject parent, string name, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        private static Text Label(GameObject parent, string name, float x = 0, float y = 0)
        {
            return Node(parent, name, x, y).AddComponent<Text>();
        }

        private static Image Picture(GameObject parent, string name, float x = 0, float y = 0)
        {
            return Node(parent, name, x, y).AddComponent<Image>();
        }

        /// <summary>
        /// Adds the Button to the given object itself rather than to a new child, so the object and
        /// its click handler sit on the same node.
        /// </summary>
        private static Button Clickable(GameObject go, UnityAction action)
        {
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(action);
            return button;
        }

        private static Sprite Blank(string name)
        {
            var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
