/*
 * Shows a star count as plain integer text.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
  public class StarsView : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI _starsText;

    public void SetStars(int amount)
    {
      _starsText.text = amount.ToString();
    }
  }
}
