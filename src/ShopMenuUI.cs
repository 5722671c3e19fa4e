/*
 * Runs the shop menu, which shows one of four shop types at a time in a carousel moved by the left
 * and right buttons. Entering or switching calls SetShopType. That method fills each ItemUI slot
 * with its item, store product and owned flag, then updates the sale badge, the restore and offer
 * buttons, and the skin. Pressing a slot plays its animation and then runs ItemUI.Action, which
 * buys through the store, grants the reward directly in no-ads mode, or shows a rewarded video.
 * Update refreshes every slot each frame, so timers count down and the skin follows cooldown
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopMenuUI : BaseMenuUI
{
    [SerializeField] private ItemUI[]  _items;
    [SerializeField] private Button    _restoreButton;
    [SerializeField] private Button    _offerButton;
    [SerializeField] private Text _saleTxt;
    
    /// <summary>
    /// One shop slot set up in the inspector; it keeps the shown item data, store product, owned
    /// flag and click handler, so Refresh and Action can run later without new arguments.
    /// </summary>
    [Serializable]
    public class ItemUI
    {
        [SerializeField] private Text  _description;
        [SerializeField] private Button  _button;
        [SerializeField] private Text  _price;
        [SerializeField] private Text  _timer;
        [SpineAnimation(dataField = "_animation")]
        [SerializeField] private string _pressAnimName;
        
        public string PressAnimName => _pressAnimName;
        /// <summary>
        /// True only while the item has a cooldown that is still charging; false for an empty slot.
        /// </summary>
        public bool HasCoolDown => _data != null && _data.Cooldown != null && _data.Cooldown.IsCharging;
        /// <summary>
        /// A charging cooldown of one hour or more; it switches the timer to the hours format and
        /// the skin to its long variant.
        /// </summary>
        public bool BigCooldown => HasCoolDown && _data.Cooldown.Remaining().TotalHours >= 1;

        public void InitEmpty()
        {
            _description?.gameObject.SetActive(false);
            _price?.gameObject.SetActive(false);
            _timer?.gameObject.SetActive(false);
            _button.enabled = false;

            // Clearing the data makes HasCoolDown false and turns Refresh into a no-op for this
            // slot.
            _data = null;
        }

        public void Init(ShopItemData data, Product product, bool purchased, UnityAction click)
        {
            _data = data;
            _product = product;
            _purchased = purchased;
            
            _price.gameObject.SetActive(true);
            _description.gameObject.SetActive(true);

            Localization.LocalizeText(_description, data.Title);

            // An owned item keeps its button off and its price hidden, and returns before Refresh,
            // so no timer or price update applies to it.
            if (_purchased)
            {
                _button.enabled = false;
                _price.gameObject.SetActive(false);
                return;
            }
            else if (click != null)
            {
                _button.enabled = true;
                // The earlier listener is removed first, so re-initializing a slot on each
                // carousel move does not stack click handlers.
                if (_click != null)
                    _button.onClick.RemoveListener(_click);

                _click = click;
                _button.onClick.AddListener(_click);
            }
            else
            {
                _button.enabled = false;
            }
            
            Refresh();
        }

        public IEnumerator Action()
        {
            // There are three paths: store items go through BuyAndWait, ad rewards are granted at
            // once in no-ads mode, and otherwise a rewarded video plays first.
            if (!_data.IsAdsReward)
            {
                yield return new BuyAndWait(_data.Id,  msg =>
                {
                    // The callback returns true for success and failure and false for any other
                    // event; success shows the reward result, and failure pops the shop.
                    if (msg.Event == PurchasesEventMessage.EventType.SuccessBuy)
                    {
                        PurchasedUI.Change(msg.RewardResult);
                        return true;
                    }
                    else if (msg.Event == PurchasesEventMessage.EventType.FailedBuy)
                    {
                        MenuManagerUI.Instance.PopMenu();
                        return true;
                    }
                    return false;
                });
            }
            else if (GameApp.Instance.NoAdsMode())
            {
                var result = _data.Reward.Award();

                if (_data.Cooldown != null)
                    _data.Cooldown.Discharge();
                
                PurchasedUI.Change(result);
            }
            else
            {
                // The reward is granted and the cooldown discharged only when the video callback
                // reports success; a failed video pops the menu instead.
                GameApp.Instance.Ads.ShowVideo(result =>
                {
                    if (result)
                    {
                        var rewardResult = _data.Reward.Award();
                        
                        if (_data.Cooldown != null)
                            _data.Cooldown.Discharge();
                        
                        PurchasedUI.Change(rewardResult);
                    }
                    else
                    {
                        MenuManagerUI.Instance.PopMenu();   
                    }
                });
            }
            
            // The coroutine ends one frame later and does not wait for the video callback, which
            // may arrive after it.
            yield return null;
        }

        public void Refresh()
        {
            if (_data == null)
                return;
            
            // A cooldown overrides every other state: the timer is shown, the price hidden and the
            // button off, and the final timer hide below is skipped.
            if ( _data.Cooldown != null && _data.Cooldown.IsCharging)
            {
                _timer.gameObject.SetActive(true);
                _price.gameObject.SetActive(false);
                _button.enabled = false;

                var span = _data.Cooldown.Remaining();
                // For example, 1 h 5 m 3 s remaining shows 1:05:03, while 4 m 7 s shows 4:07,
                // since minutes are unpadded in the short format.
                _timer.text = BigCooldown ? $"{(int)span.TotalHours}:{span.Minutes:00}:{span.Seconds:00}" : $"{span.Minutes}:{span.Seconds:00}";
                return;
            }
            else if (_data.IsAdsReward)
            {
                // Ad rewards show a price label only in no-ads mode and stay pressable either way.
                _price.gameObject.SetActive(GameApp.Instance.NoAdsMode());
                _button.enabled = true;
            }
            else
            {
                _price.gameObject.SetActive(!_purchased);
                _button.enabled = !_purchased;
                
                if (_product != null)
                {
                    // Shows the store price with its currency code when the product is known, and
                    // otherwise the configured offline price.
                    _price.text = _product.metadata.localizedPrice + " " + _product.metadata.isoCurrencyCode;
                }
                else
                {
                    _price.text = _data.OfflinePrice.ToString();
                }
            }
            
            if (_timer)
                _timer.gameObject.SetActive(false);
        }

        private ShopItemData  _data;
        private Product       _product;
        private bool          _purchased;
        private UnityAction   _click;
    }

    public override MenuType Type => MenuType.Shop;

    /// <summary>
    /// Sets the carousel order for left and right; the index wraps at both ends, so left from
    /// UndoShop goes to HummerShop.
    /// </summary>
    readonly  ShopType[]   _shopCarousel  = 
    {
        ShopType.UndoShop,
        ShopType.UpgrdeShop,
        ShopType.ClearShop,
        ShopType.HummerShop,
    };
    
    private   int          _carouselIndex = 0;
    private   Coroutine    _coroutine     = null;
    private   ShopTypeData _shopTypeData;
    private   bool         _hasCooldown;
    private   bool         _bigCooldown;
    private   ShopType     _shopType;

    /// <summary>
    /// Both entry points do nothing beyond showing a hint when purchases are not initialized; the
    /// shop type, if given, is passed as menu data.
    /// </summary>
    public static void Push(ShopType? shopType = null)
    {
        if (!CheckShopAvailable())
            return;
            
        if (shopType.HasValue)
            MenuManagerUI.Instance.PushMenu(MenuType.Shop, shopType);
        else
            MenuManagerUI.Instance.PushMenu(MenuType.Shop);
    }
    
    public static void Change(ShopType? shopType = null)
    {
        if (!CheckShopAvailable())
            return;

        if (shopType.HasValue)
            MenuManagerUI.Instance.PushMenu(MenuType.Shop, shopType);
        else
            MenuManagerUI.Instance.PushMenu(MenuType.Shop);
    }

    private static bool CheckShopAvailable()
    {
        if (GameApp.Instance.Purchases.IsInitialzed)
            return true;

        BubbleHintUI.Show("", "text_purchase_unavailable", "text_tapcontinue", BubbleType.Default, true);
        
        return false;
    }

    public void RestorePurchases()
    {
        StartCoroutine(AnimRestoreCoroutine());
    }

    public void PressLeft()
    {
        StartCoroutine(AnimLeftCoroutine());
    }

    public void PressRight()
    {
        StartCoroutine(AnimRightCoroutine());
    }

    protected override IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data)
    {
        // On a pop back to the shop the previous type is kept; otherwise the passed type sets the
        // carousel index, or the stored index picks the type.
        if (operation != StackOperation.Pop)
        {
            if (data.Length > 0)
            {
                _shopType = (ShopType) data[0];
                _carouselIndex = Array.IndexOf(_shopCarousel, _shopType);
            }
            else
            {
                _shopType = _shopCarousel[_carouselIndex];
            }
        }
        
        SetShopType(_shopType);
        
        yield return AnimOpenCoroutine();
    }

    protected override IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu)
    {
        // There is no close animation when the next menu is the purchase result, and none if the
        // animator is already off.
        if (toMenu == null || toMenu.Type != MenuType.Purchase)
        {
            if (Anim.enabled)
                yield return AnimCloseCoroutine();
        }
    }

    private void SetShopType(ShopType type)
    {
        _shopType = type;
        _shopTypeData = GameSettings.Instance.ShopData.GetShop(type);
        var purchased = GetNonConsumablePurchased();

        int idx = 0;
        foreach (var item in _shopTypeData.Items)
        {
            // Each iteration gets its own copy of the index, so each click handler targets its own
            // slot and not the final value of idx.
            int i = idx;
            var product = GameApp.Instance.Purchases.GetProduct(item.Id);
            var isPurchased = purchased.Contains(item.Id);
            
            // Slots are filled in item order, so _items must have at least as many entries as the
            // shop has items.
            _items[idx].Init(item, product, isPurchased, () => StartCoroutine(AnimBuyCoroutine(_items[i])));

            idx++;
        }
        
        RefreshSaleBage();
        
        _hasCooldown = _items.Any(i => i.HasCoolDown);
        _bigCooldown = _items.Any(i => i.BigCooldown);
        
        switch (type)
        {
            case ShopType.UndoShop:
            case ShopType.ClearShop:
            {
                // Restore is shown outside no-ads mode, or always on Android; the offer button is
                // hidden for these shop types.
                _restoreButton.gameObject.SetActive(!GameApp.Instance.NoAdsMode() || Application.platform == RuntimePlatform.Android);
                _offerButton.gameObject.SetActive(false);
            }break;
            case ShopType.UpgrdeShop:
            case ShopType.HummerShop:
            {
                // The last slot is emptied after the loop has filled it.
                _items.Last().InitEmpty();
                
                _restoreButton.gameObject.SetActive(false);
                _offerButton.gameObject.SetActive(true);
            }break;
        }
        
        SetSkin(_hasCooldown, _bigCooldown);
    }

    private void RefreshSaleBage()
    {
        // Compares the unit price of item 1 with that of item 2; items are taken by index, so the
        // shop needs at least three items.
        float PriceFor(int index)
        {
            var shopData = _shopTypeData.Items.ElementAt(index);
            var product = GameApp.Instance.Purchases.GetProduct(shopData.Id);
            var reward = shopData.Reward.DecompositeRewards<ResourceReward>().FirstOrDefault();

            // Price per unit of the first resource reward; the offline price is used when the store
            // has no product. Needs a nonzero amount.
            return (product != null ? (float)product.metadata.localizedPrice : shopData.OfflinePrice) / reward.Amount;
        }
            
        var unitPriceOne = PriceFor(1);
        var unitPriceTwo = PriceFor(2);

        // For example, unit prices 1.0 and 0.8 give 100 - 0.8 / 0.01 = 20 and the text -20%, while
        // 1.0 and 1.2 give -20, shown as +20%.
        var percent = 100 - (unitPriceTwo / (unitPriceOne * (1.0f / 100)));

        _saleTxt.text = $"{(unitPriceOne >= unitPriceTwo ? "-" : "+")}{Mathf.FloorToInt(Mathf.Abs(percent))}%";
    }

    private HashSet<ShopItemId> GetNonConsumablePurchased()
    {
        var hashSet = new HashSet<ShopItemId>();
        
        foreach (var item in _shopTypeData.Items)
        {
            var product = GameApp.Instance.Purchases.GetProduct(item.Id);

            if (product != null && product.definition.type == ProductType.NonConsumable)
            {
                // A non-consumable counts as owned when the user holds more than zero of any
                // resource its reward grants.
                if (item.Reward.DecompositeRewards<ResourceReward>(r => GameApp.Instance.UserData.Get(r.Type) > 0).Any())
                {
                    hashSet.Add(item.Id);
                }
            }
        }
        
        return hashSet;
    }

    private void SetSkin(bool hasCooldown, bool bigCooldown)
    {
        // The base skin is set per shop type and then given suffixes; for example, UpgrdeShop in
        // no-ads mode with a long cooldown gives shop2_noads_cd_long.
        string skin = "shop1";
        
        switch (_shopTypeData.ShopType)
        {
            case ShopType.UndoShop: skin = "shop1"; break;
            case ShopType.UpgrdeShop: skin = "shop2"; break;
            case ShopType.ClearShop: skin = "shop3"; break;
            case ShopType.HummerShop: skin = "shop4"; break;
            default: throw new ArgumentOutOfRangeException(nameof(ShopType), _shopTypeData.ShopType, null);
        }

        if (GameApp.Instance.NoAdsMode()) skin += "_noads";
        
        if (hasCooldown)
        {
            skin += "_cd";

            if (bigCooldown)
                skin += "_long";
        }

        SetMenuSkin(skin);
    }

    /// <summary>
    /// Runs every frame while the menu is active: it refreshes all slots so timers tick, and resets
    /// the skin only when either cooldown flag changes.
    /// </summary>
    private void Update()
    {
        var hasCooldown = false;
        var bigCooldown = false;

        foreach (var item in _items)
        {
            hasCooldown |= item.HasCoolDown;
            bigCooldown |= item.BigCooldown;

            item.Refresh();
        }
        
        if (hasCooldown != _hasCooldown || bigCooldown != _bigCooldown)
        {
            _hasCooldown = hasCooldown;
            _bigCooldown = bigCooldown;
            
            SetSkin(_hasCooldown, _bigCooldown);
        }
    }

    private IEnumerator AnimOpenCoroutine()
    {
        Anim.enabled = true;
             
        yield return PlayAnimation("Shop_open");
    }

    private IEnumerator AnimCloseCoroutine()
    {
        yield return PlayAnimation("Shop_close");
        
        Anim.enabled = false;
    }

    private IEnumerator AnimBuyCoroutine(ItemUI item)
    {
        // The slot's own press animation from the inspector plays before the purchase or reward
        // action starts.
        yield return PlayAnimation(item.PressAnimName);

        yield return item.Action();
    }

    private IEnumerator AnimRestoreCoroutine()
    {
        SetInteractibleUI(false);

        yield return PlayAnimation("Shop_restore");

        // The restore is started after the animation, and the menu pops right away without waiting
        // for its result.
        GameApp.Instance.Purchases.RestorePurchases();
        
        MenuManagerUI.Instance.PopMenu();
    }

    private IEnumerator AnimLeftCoroutine()
    {
        yield return PlayAnimation("Shop_left");

        if (_carouselIndex - 1 < 0)
            _carouselIndex = _shopCarousel.Length - 1;
        else
            _carouselIndex--;

        SetShopType(_shopCarousel[_carouselIndex]);
    }

    private IEnumerator AnimRightCoroutine()
    {
        yield return PlayAnimation("Shop_right");

        // Wraps to the first shop after the last one, so HummerShop moves to UndoShop.
        if (_carouselIndex + 1 >= _shopCarousel.Length)
            _carouselIndex = 0;
        else
            _carouselIndex++;
        
        SetShopType(_shopCarousel[_carouselIndex]);
    }
}
