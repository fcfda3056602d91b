/*
 * Shows a block prize as a tinted tile image with an "X{count}" label. The two color properties
 * pass straight through to the image and the label.
 */
using Assets.Scripts.UI;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
	public class BlockPrizeView : MonoBehaviour
	{
		[SerializeField] private Image _tileImage = default;
		[SerializeField] private TextAdapter _countText = default;

		private int _count = default;
		private const string CountFormat = "X{0}";

		public int Count
		{
			get => _count;
			// Each assignment re-renders the label, so a count of 3 shows "X3".
			set
			{
				_count = value;
				_countText.text = string.Format(CountFormat, _count);
			}
		}

		public Color ImageColor
		{
			get => _tileImage.color;
			set => _tileImage.color = value;
		}

		public Color CountColor
		{
			get => _countText.color;
			set => _countText.color = value;
		}

		public void BindBlock(BlockModel blockModel)
		{
			// The label is switched on before the count is written.
			_countText.gameObject.SetActive(true);
			Count = blockModel.Count;
		}
	}
}
