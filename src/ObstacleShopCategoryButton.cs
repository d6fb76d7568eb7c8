/*
 * One category tab in the obstacle shop. Assigning ObstacleCategory also sets its icon sprite. A
 * click passes CategoryIndex, which stays -1 until it is set, to ObstacleShopUI, which must be
 * assigned.
 */
using UnityEngine;

public class ObstacleShopCategoryButton : MonoBehaviour
{
	[Header("References")]
	[SerializeField]
	private SpriteRenderer categoryIconSpriteRenderer;

	private ObstacleCategory selfCategory;

	public ObstacleShopUI ObstacleShopUI { get; set; }

	public int CategoryIndex { get; set; } = -1;

	public ObstacleCategory ObstacleCategory
	{
		get
		{
			return selfCategory;
		}
		set
		{
			selfCategory = value;
			categoryIconSpriteRenderer.sprite = selfCategory.icon;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ButtonSelfClick()
	{
		ObstacleShopUI.SelectCategory(CategoryIndex);
	}
}
