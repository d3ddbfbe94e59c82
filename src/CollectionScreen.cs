/*
 * Collection screen: builds one CollectionItem per collectible sprite, shows how many are owned
 * and the selected avatar, and sells a random unowned collectible for the configured price.
 * RefreshData is the single place that recomputes ownership, the unlock button state and the
 * counters. It runs on start, after any item click and after each purchase. Items are created on
 * the first call and only refreshed afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Engine.Config;
using Assets.Core.HyperEngine.Scripts.UnityObjects;
using Assets.Core.HyperEngine.Scripts.UnityObjects.Utils;
using JellyTools.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;

public class CollectionScreen : HyperBehaviour<BaseGameConfiguration>
{
    [SerializeField] private CollectionItem _collectionItemPrefab;
    [SerializeField] private RectTransform _itemContainer;
    
    [SerializeField] private TextAdapter _unlockPriceText;
    [SerializeField] private Button _unlockButton;
    [SerializeField] private TextAdapter _unlockButtonText;

    [SerializeField] private Image _selectedCollectible;
    [SerializeField] private TextAdapter _collectedCountText;

    private readonly List<CollectionItem> _items = new List<CollectionItem>();

    /// <summary>
    /// Loaded once in Start. Its order sets the tile order, and its length is the total in the
    /// collected counter.
    /// </summary>
    private Sprite[] _sprites;

    private void Start()
    {
        _unlockButton.onClick.AddListener(OnClickedUnlock);
        _unlockPriceText.text = Config.CollectiblePrice.ToString("N0");
        
        _sprites = CollectibleUtils.GetAllCollectibles();
        
        RefreshData();
    }
    
    private void RefreshData()
    {
        int collectedSkinsCount = 0;
        bool canPurchaseSkin = false;

        // The first call has no items yet and creates them. Later calls reuse the existing tiles
        // so none are duplicated.
        if (_items.Count > 0)
        {
            foreach (CollectionItem collectionItem in _items)
            {
                collectionItem.Refresh();
                
                canPurchaseSkin = canPurchaseSkin || !collectionItem.HasCollectible;
                collectedSkinsCount += collectionItem.HasCollectible ? 1 : 0;
            }
        }
        else
        {
            foreach (Sprite sprite in _sprites)
            {
                CollectionItem collectionItem = Instantiate(_collectionItemPrefab, _itemContainer);
                
                collectionItem.Bind(sprite);
                _items.Add(collectionItem);

                collectionItem.Clicked += OnClickedItem;
                
                canPurchaseSkin = canPurchaseSkin || !collectionItem.HasCollectible;
                collectedSkinsCount += collectionItem.HasCollectible ? 1 : 0;
            }
        }

        BaseGameConfiguration baseGameConfiguration = ConfigManager.GetLoadedConfig<BaseGameConfiguration>();
        // Enabled only while some collectible is still unowned and the player can afford it. With
        // a price of 500 and 480 currency, the button stays disabled.
        _unlockButton.interactable = canPurchaseSkin && (Progression.Currency >= baseGameConfiguration.CollectiblePrice);

        if (!canPurchaseSkin)
            _unlockButtonText.text = "More coming soon";
        
        _selectedCollectible.sprite = GetSelectedAvatar();
        _collectedCountText.text = $"Collected {collectedSkinsCount}/{_sprites.Length}";
    }

    private void OnClickedItem()
    {
        // The clicked item has already changed the selection in memory, so this refresh moves the
        // overlay and avatar before the progress is saved.
        RefreshData();

        PlayerProgression.SaveCachedPlayerProgress();
    }

    public void OnClickedUnlock()
    {
        if (PlayerProgression.GetPlayerProgress(true).Currency < Config.CollectiblePrice)
            return;

        // This list is non-empty when reached through the button, which is interactable only while
        // an unowned sprite remains.
        List<Sprite> availableSprites = _sprites.Where(sprite => !Progression.HasCollectible(sprite.name)).ToList();
        Sprite randomSprite = availableSprites.GetRandom();
        
        Progression.Currency -= Config.CollectiblePrice;
        Progression.Collectibles.Add(randomSprite.name);

        PlayerProgression.SaveCachedPlayerProgress();
        
        SharedUi.instance.UpdateCurrency(true);

        RefreshData();
    }

    protected override void OnHyperDestroy()
    {
    }

    protected override void OnHyperAwake()
    {
    }
}
