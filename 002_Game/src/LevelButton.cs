/*
 * A level tile button on the map. Initialize stores the tile coordinates, the thumbnail, the VIP
 * lock state and the purchase state. A click either raises ShowVipPopup with a reason string, when
 * the lock object is visible, or raises LevelSelected with the stored coordinates. Star display is
 * forwarded to the StarComponent.
 */
using System;
using Game.Scripts.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private RawImage _thumbnail;
    [SerializeField] private Image _subTilePrefab;
    [SerializeField] private GameObject _lock;
    [SerializeField] private StarComponent _starComponent;
    [SerializeField] private Image _acquiredIcon;
    [SerializeField] private Sprite _acquiredSprite;
    [SerializeField] private Sprite _purchaseRequiredSprite;
    [SerializeField] private TextMeshProUGUI _priceLabel;
    private Vector2Int _tileCoords;

    public Vector2Int Coords => _tileCoords;

    public event Action<string> ShowVipPopup;
    public event Action<Vector2Int> LevelSelected;

    private void Start()
    {
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // The lock's visibility, set in Initialize, is the only gate. A locked level never reaches
        // LevelSelected.
        if (_lock.activeSelf)
        {
            ShowVipPopup?.Invoke("Pressed premium level");
            return;
        }

        LevelSelected.SafeInvoke(_tileCoords, true);
    }

    public void Initialize(RenderTexture thumbnail, Vector2Int tileCoords, bool showVIPLock, bool isAcquired,
        int energyPrice)
    {
        _tileCoords = tileCoords;
        _thumbnail.texture = thumbnail;
        _thumbnail.enabled = true;
        _lock.SetActive(showVIPLock);
        // An acquired level shows the acquired sprite and hides the price. Otherwise an
        // energyPrice of 3 shows "x3".
        _acquiredIcon.sprite = isAcquired ? _acquiredSprite : _purchaseRequiredSprite;
        _priceLabel.text = "x" + energyPrice;
        _priceLabel.gameObject.SetActive(!isAcquired);
    }

    public void SetStarProgression(int amount, int recommendedAmount)
    {
        _starComponent.SetActiveStars(amount, recommendedAmount: recommendedAmount);
    }

    private void OnDestroy()
    {
        // Drops every LevelSelected subscriber, so listeners do not keep a destroyed button alive.
        LevelSelected = null;
    }
}
