/*
 * Runs the store screen: it builds one row for each chip pack and VIP package, registers each one
 * as a consumable product with Unity IAP, and fills in titles and prices from store metadata once
 * initialization finishes. OnRegister must run first, because it rewrites every Id into the full
 * product id that InitializeIAP then uses both as the store product id and as the key into
 * _itemViews. Buy clicks go through the stored controller, and Unity IAP answers through
 * ProcessPurchase or OnPurchaseFailed. ProcessPurchase validates the receipt, logs analytics, and
 * then either reports the purchase to the SmartFox server or, when disconnected, saves it through
 * the persistence service. A LoadingView is shown while the store or a purchase is pending, and
 * each store callback destroys it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Core.AudioService.Signals;
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.Game.Scripts.Views.PurchaseViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Application = UnityEngine.Application;
using IAPSecurityException = UnityEngine.Purchasing.Security.IAPSecurityException;

namespace Assets.Game.Scripts.Views
{
    /// <summary>
    /// Implements IStoreListener so it can pass itself to UnityPurchasing.Initialize and receive
    /// every store callback.
    /// </summary>
    internal class PurchaseViewMediator : Mediator, IStoreListener
    {
        /// <summary>
        /// Assigned only in OnInitialized. While it is null, InitializeIAP goes ahead and builds
        /// the rows again.
        /// </summary>
        private IStoreController _controller;
        private IExtensionProvider _extensions;

        /// <summary>
        /// Name is the label shown until OnInitialized replaces it with the store's localized
        /// title. Id holds only a suffix until OnRegister prefixes it.
        /// </summary>
        private PurchaseItemVO[] Chips = new PurchaseItemVO[]
        {
            new PurchaseItemVO
            {
                Name = "60,000",
                Id = "product1"
            },
            new PurchaseItemVO
            {
                Name = "200,000",
                Id = "product2"
            },
            new PurchaseItemVO
            {
                Name = "500,000",
                Id = "product3"
            },
            new PurchaseItemVO
            {
                Name = "1,500,000",
                Id = "product4"
            },
            new PurchaseItemVO
            {
                Name = "5,000,000",
                Id = "product5"
            },
            new PurchaseItemVO
            {
                Name = "20,000,000",
                Id = "product6"
            },
            new PurchaseItemVO
            {
                Name = "60,000,000",
                Id = "product7"
            }
        };
        /// <summary>
        /// VIP items have no Name. Their label comes from GetVIPItemName, which reads the last
        /// dot-separated segment of the Id.
        /// </summary>
        private PurchaseItemVO[] VIPs = new PurchaseItemVO[]
        {
            new PurchaseItemVO
            {
                Id = "vip1"
            },
            new PurchaseItemVO
            {
                Id = "vip2"
            },
            new PurchaseItemVO
            {
                Id = "vip3"
            },
            new PurchaseItemVO
            {
                Id = "vip4"
            },
            new PurchaseItemVO
            {
                Id = "vip5"
            }
        };
        /// <summary>
        /// Keyed by full product id. InitializeIAP fills it, and OnInitialized uses it to match
        /// store products back to their rows.
        /// </summary>
        private Dictionary<string, PurchaseItemView> _itemViews = new Dictionary<string, PurchaseItemView>();

        [Inject]
        public PurchaseView View { get; set; }

        [Inject]
        public IViewManagerService ViewManagerService { get; set; }

        [Inject]
        public ShowAlertSignal ShowAlert { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public PlayAudioSignal PlayAudio { get; set; }

        [Inject]
        public IAnalyticsService AnalyticsService { get; set; }

        [Inject]
        public IPersistenceService PersistenceService { get; set; }

        public override void OnRegister()
        {
            // The feature list starts closed. The two VIP features buttons only toggle this
            // container.
            View.VIPFeaturesContainer.SetActive(false);
            View.BackButton.onClick.AddListener(OnBackButtonClicked);
            View.VIPFeaturesButton.onClick.AddListener(OnVIPFeaturesButtonClicked);
            View.VIPFeaturesCloseButton.onClick.AddListener(OnVIPFeaturesCloseButtonClicked);
            View.TitleText.text = LocalizationService._("Mağaza");
            View.VIPFeaturesText.text = LocalizationService._("VIP Özellikleri için Tıklayın");
            View.ChipShieldText.text = LocalizationService._("Puan Koruması");
            View.LimitlessRoomsText.text = LocalizationService._("Dolu Salonlara Girme");
            View.VisibilityText.text = LocalizationService._("Salon Listelerinde Gizlenebilme");
            View.ColorsText.text = LocalizationService._("<color={0}>Kullanıcı Adı</color> ve <color={1}>Yazı Rengini</color> değiştirebilme", "#fe00fe", "#fbaf3b");
            View.ChatText.text = LocalizationService._("30 Oyun beklemeden Masa ve Genel Sohbete katılma");
            View.AlertsText.text = LocalizationService._("Çanak kırdığınızda genel sohbet alanında paylaşma");

            // The arrays are changed in place. For example, with identifier "a.b", "product1"
            // becomes "a.b.product1". This must happen before InitializeIAP, because the prefixed
            // ids are what get registered with the store and used as dictionary keys.
            foreach (var chip in Chips)
                chip.Id = $"{Application.identifier}.{chip.Id}";
            foreach (var vip in VIPs)
                vip.Id = $"{Application.identifier}.{vip.Id}";

            InitializeIAP();
        }

        private void OnVIPFeaturesButtonClicked()
        {
            View.VIPFeaturesContainer.SetActive(true);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnVIPFeaturesCloseButtonClicked()
        {
            View.VIPFeaturesContainer.SetActive(false);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void OnBackButtonClicked()
        {
            // Closes the whole store screen rather than just a panel.
            ViewManagerService.Destroy(View);
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
        }

        private void InitializeIAP()
        {
            if (_controller != null) return;
            // The loading view stays up until OnInitialized or OnInitializeFailed destroys it.
            ViewManagerService.Get<LoadingView>();

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            for (int i = 0; i < Chips.Length; i++)
            {
                var vo = Chips[i];
                var itemGO = Object.Instantiate(View.ChipItemPrefab);
                itemGO.GetComponent<RectTransform>().SetParent(View.ChipContainer, false);
                var itemView = itemGO.GetComponent<PurchaseItemView>();
                itemView.VO = vo;
                itemView.NameText.text = vo.Name;
                // The price stays blank until the store supplies localizedPriceString in
                // OnInitialized.
                itemView.PriceText.text = string.Empty;
                itemView.BuyButtonText.text = LocalizationService._("Satın Al");
                // vo is declared inside the loop body, so each lambda captures its own item rather
                // than the last one.
                itemView.BuyButton.onClick.AddListener(() => OnBuyButtonClicked(vo));
                // Dictionary.Add throws on a duplicate key, so Ids must be unique across both
                // Chips and VIPs.
                _itemViews.Add(vo.Id, itemView);
                builder.AddProduct(vo.Id, ProductType.Consumable);
            }

            for (int i = 0; i < VIPs.Length; i++)
            {
                var vo = VIPs[i];
                var itemGO = Object.Instantiate(View.VIPItemPrefab);
                itemGO.GetComponent<RectTransform>().SetParent(View.VIPContainer, false);
                var itemView = itemGO.GetComponent<PurchaseItemView>();
                itemView.VO = vo;
                itemView.NameText.text = GetVIPItemName(vo);
                itemView.PriceText.text = string.Empty;
                itemView.BuyButtonText.text = LocalizationService._("Satın Al");
                itemView.BuyButton.onClick.AddListener(() => OnBuyButtonClicked(vo));
                _itemViews.Add(vo.Id, itemView);
                // VIP packages are registered as Consumable too, the same as chips.
                builder.AddProduct(vo.Id, ProductType.Consumable);
            }

            // Initialization is asynchronous. The outcome arrives later through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Derives a duration label from the Id suffix. For example, an Id ending in ".vip3" splits
        /// into segments whose last is "vip3", which gives the monthly form with count 3. An
        /// unknown suffix falls back to the one-week label.
        /// </summary>
        private string GetVIPItemName(PurchaseItemVO vo)
        {
            var ids = vo.Id.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
            // The array is empty only when the Id is empty or made up of dots alone.
            if (ids.Length <= 0) return LocalizationService._n("{0} Haftalık", "{0} Haftalık", 1, 1);
            switch (ids[ids.Length - 1])
            {
                case "vip1": return LocalizationService._n("{0} Haftalık", "{0} Haftalık", 1, 1);
                case "vip2": return LocalizationService._n("{0} Aylık", "{0} Aylık", 1, 1);
                case "vip3": return LocalizationService._n("{0} Aylık", "{0} Aylık", 3, 3);
                case "vip4": return LocalizationService._n("{0} Aylık", "{0} Aylık", 6, 6);
                case "vip5": return LocalizationService._n("{0} Aylık", "{0} Aylık", 12, 12);
                default: return LocalizationService._n("{0} Haftalık", "{0} Haftalık", 1, 1);
            }
        }

        private void OnBuyButtonClicked(PurchaseItemVO vo)
        {
            PlayAudio.Dispatch(Sounds.Instance.Click, 1f);
            // Looks the product up by the full prefixed id that was registered in InitializeIAP.
            var product = _controller.products.WithID(vo.Id);
            if (product != null && product.availableToPurchase)
            {
                // This loading view covers the purchase until ProcessPurchase or OnPurchaseFailed
                // removes it.
                ViewManagerService.Get<LoadingView>();

                var price = product.metadata.localizedPriceString;
                var regex = new Regex("/([0-9.,s]+)/");
                price = regex.Replace(price, string.Empty);

                // Logs checkout with the store's numeric localized price and the store-specific id
                // before the purchase starts.
                AnalyticsService.Router.LogStartCheckout(product.metadata.localizedPrice, price, 1, new Dictionary<string, object>
                {
                    { "id", product.definition.storeSpecificId }
                });
                _controller.InitiatePurchase(product);
            }
            else
            {
                // Reached when the store returned no product for this id or marks it unavailable.
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Bu ürün şuanda aktif değildir.\nLütfen daha sonra tekrar deneyiniz."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("Kapat")
                        }
                    }
                });
                ViewManagerService.Destroy<LoadingView>();
            }
        }

        /// <summary>
        /// The reason is ignored. Both the loading view and the store screen are closed, so the
        /// user has to reopen the store to retry.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason reason)
        {
            ViewManagerService.Destroy<LoadingView>();
            ViewManagerService.Destroy(View);
            ShowAlert.Dispatch(new AlertVO
            {
                Text = LocalizationService._("Teknik bir problem oluştu.\nLütfen tekrar deneyiniz."),
                Buttons = new[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("Kapat")
                    }
                }
            });
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
            // Every row is hidden first, so only products the store actually returned, and that
            // have a non-empty localized title, become visible again.
            foreach (var view in _itemViews) view.Value.gameObject.SetActive(false);
            foreach (var product in controller.products.all)
            {
                if (_itemViews.ContainsKey(product.definition.id) == false) continue;
                if (string.IsNullOrEmpty(product.metadata.localizedTitle)) continue;
                // The store title and price overwrite the placeholder name and empty price set in
                // InitializeIAP.
                _itemViews[product.definition.id].NameText.text = product.metadata.localizedTitle;
                _itemViews[product.definition.id].PriceText.text = product.metadata.localizedPriceString;
                _itemViews[product.definition.id].gameObject.SetActive(true);
            }
            ViewManagerService.Destroy<LoadingView>();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Destroyed up front so the loading view is gone on every path, including the early
            // return for offline purchases.
            ViewManagerService.Destroy<LoadingView>();
            var valid = true;
            // Validate throws IAPSecurityException when a receipt fails the check against the
            // Google Play and Apple tangle data and the bundle id. Other exception types are not
            // caught here.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try
            {
                validator.Validate(e.purchasedProduct.receipt);
            }
            catch (IAPSecurityException)
            {
                valid = false;
            }

            var price = e.purchasedProduct.metadata.localizedPriceString;
            var regex = new Regex("/([0-9.,s]+)/");
            price = regex.Replace(price, string.Empty);

            // The success flag is always true here. Validity goes in the extra data as
            // bool.ToString(), which gives "True" or "False".
            AnalyticsService.Router.LogPurchase(e.purchasedProduct.metadata.localizedPrice, price, true, null, null, e.purchasedProduct.definition.id, new Dictionary<string, object>
            {
                { "valid", valid.ToString() }
            });

            // For an invalid receipt only an alert is shown and nothing is sent to the server.
            // Complete is still returned below.
            if (valid == false)
            {
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Satın alma sırasında bir problem oluştu. Lütfen tekrar deneyiniz."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("Kapat")
                        }
                    }
                });
            }
            else
            {
                // When offline, the purchase is serialized to JSON under the fixed "BoughtItem"
                // key and Complete is returned at once. This skips the success alert.
                if (SmartFoxService.Client.IsConnected == false)
                {
                    var item = new BoughtItemVO
                    {
                        StoreId = e.purchasedProduct.definition.storeSpecificId,
                        TransactionId = e.purchasedProduct.transactionID,
                        Receipt = e.purchasedProduct.receipt
                    };
                    PersistenceService.SetString("BoughtItem", JsonUtility.ToJson(item));
                    return PurchaseProcessingResult.Complete;
                }
                // Hands the store-specific id, transaction id and receipt to the server. The alert
                // then tells the user the item will arrive shortly.
                SmartFoxService.PurchaseCompleted(e.purchasedProduct.definition.storeSpecificId, e.purchasedProduct.transactionID, e.purchasedProduct.receipt);
                ShowAlert.Dispatch(new AlertVO
                {
                    Text = LocalizationService._("Satın alma işlemi başarılı!\nSatın aldığınız ürün birkaç saniye içinde hesabınıza eklenecektir."),
                    Buttons = new[]
                    {
                        new AlertButtonVO
                        {
                            Color = AlertButtonVO.AlertButtonColor.Red,
                            Text = LocalizationService._("Kapat")
                        }
                    }
                });
            }
            ViewManagerService.Destroy<LoadingView>();
            // Complete tells Unity IAP the transaction is finished, so it will not deliver it to
            // ProcessPurchase again.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// The reason is ignored. The failure is logged with success false and "valid" set to
        /// "false", then a retry alert is shown while the store screen stays open.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            ViewManagerService.Destroy<LoadingView>();
            var price = product.metadata.localizedPriceString;
            var regex = new Regex("/([0-9.,s]+)/");
            price = regex.Replace(price, string.Empty);

            AnalyticsService.Router.LogPurchase(product.metadata.localizedPrice, price, false, null, null, product.definition.id, new Dictionary<string, object>
            {
                { "valid", "false" }
            });

            ShowAlert.Dispatch(new AlertVO
            {
                Text = LocalizationService._("Satın alma başarısız. Tekrar deneyebilirsiniz."),
                Buttons = new[]
                {
                    new AlertButtonVO
                    {
                        Color = AlertButtonVO.AlertButtonColor.Red,
                        Text = LocalizationService._("Kapat")
                    }
                }
            });
        }
    }
}
