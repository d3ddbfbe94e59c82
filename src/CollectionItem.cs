/*
 * One tile in the collection grid: it shows a sprite, darkens it while unowned and marks it when
 * it is the selected collectible. A click on an owned tile sets it as selected in the player's
 * progress and raises Clicked. Saving is left to the listener.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using JellyTools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _selectedOverlay;

    public event Action Clicked;
    
    public bool HasCollectible { get; private set; }
    public string Name { get; private set; }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!HasCollectible)
            return;

        PlayerProgressData playerProgress = PlayerProgression.GetPlayerProgress(true);
        playerProgress.SelectedCollectible = Name;
        
        Refresh();
        Clicked.SafeInvoke(true);
    }
    
    public void Refresh()
    {
        PlayerProgressData playerProgress = PlayerProgression.GetPlayerProgress(true);
        
        SetHasCollectible(playerProgress.HasCollectible(Name));
        _selectedOverlay.SetActive(playerProgress.SelectedCollectible == Name);
    }

    public void Bind(Sprite sprite)
    {
        // The sprite name is the collectible id that is compared against the player's progress.
        Name = sprite.name;
        _image.sprite = sprite;
        
        Refresh();
    }

    private void SetHasCollectible(bool hasCollectible)
    {
        HasCollectible = hasCollectible;
        // Unowned tiles are tinted black, so they show only as a silhouette.
        _image.color = hasCollectible ? Color.white : Color.black;
    }
}
