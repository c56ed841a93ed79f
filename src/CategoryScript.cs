/*
 * Turns a clicked category button into a Category value, chosen by the button GameObject's name,
 * and raises OnCategoryChange with it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CategoryScript : MonoBehaviour
{
	public Image WeaponsImage;
	public Image ShieldsImage;
	public Image GeneratorsImage;
	public Image GrenadesImage;
	public Image CompareImage;

	public event Action<Category> OnCategoryChange;

	public void OnCategoryButtonClicked(Button button)
	{
		// Names must match exactly. A "Generators" button maps to Category.Rechargers, and any
		// unlisted name raises nothing.
		switch (button.gameObject.name)
		{
			case "Weapons":
				RaiseOnCategoryChange(Category.Weapons);
				break;
			case "Shields":
				RaiseOnCategoryChange(Category.Shields);
				break;
			case "Generators":
				RaiseOnCategoryChange(Category.Rechargers);
				break;
			case "Grenades":
				RaiseOnCategoryChange(Category.Grenades);
				break;
			case "Compare":
				RaiseOnCategoryChange(Category.Compare);
				break;
			default:
				break;
		}
	}

	private void RaiseOnCategoryChange(Category newCategory)
	{
		if (OnCategoryChange != null)
		{
			OnCategoryChange(newCategory);
		}
	}
}
