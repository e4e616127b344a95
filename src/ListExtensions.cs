/*
 * List helpers for toggling GameObjects, shallow copying, random picks, and wiring explicit UI
 * navigation. ListSelectSetting treats a list of rows as a grid of Selectables and links each
 * element to its neighbours. Param controls wrap-around at the edges and lets outside Selectables
 * take over the outer links.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ListExtensions
{
    /// <summary>
    /// Returns the same list, so calls can be chained.
    /// </summary>
    public static List<GameObject> AllSetActive(this List<GameObject> list, bool active)
    {
        for (int i = 0; i <= list.Count - 1; i++)
            list[i].SetActive(active);

        return list;
    }

	public static List<T> CopyList<T>(this List<T> list)
	{
		// This is a shallow copy: the new list holds the same element references.
		return new List<T>(list);
	}

	public static T GetRandom<T>(this List<T> list)
	{
		// The integer overload of Random.Range excludes the maximum, so the index runs from 0 to
		// Count - 1. An empty list has no valid index.
		return list[Random.Range(0, list.Count)];
	}

    /// <summary>
    /// Edge settings for ListSelectSetting. An outside Selectable set here replaces the wrap-around
    /// link on that edge, even when looping is on.
    /// </summary>
    public class Param
    {
        public Selectable TopSelectable;
        public Selectable BtmSelectable;
        public Selectable LeftSelectable;
        public Selectable RightSelectable;

        public bool SideLoop = true;
        public bool VerticalLoop = true;
    }

	/// <summary>
	/// The outer list holds rows from top to bottom and each inner list holds one row from left to
	/// right. Rows may differ in length. The caller's list is changed, because empty rows are
	/// removed from it.
	/// </summary>
	public static void ListSelectSetting<T>(this List<List<T>> selList, Param param = null) where T : Selectable
	{
        if (param == null)
            param = new Param();

		//空のListを取り除く
		for (int i = 0; i < selList.Count; i++)
		{
			// The index is decremented after RemoveAt so the row that shifts into slot i is
			// checked too.
			if (selList[i].Count == 0)
			{
				selList.RemoveAt(i);
				i--;
			}
		}

		//ナビゲーション設定
		for (int vertical = 0; vertical < selList.Count; vertical++)
		{
			// Rows can be shorter than their neighbours, so each vertical link clamps the column
			// to the last element of the target row. For example, column 4 moving into a row of 2
			// links to index 1.
			for (int horizontal = 0; horizontal < selList[vertical].Count; horizontal++)
			{
                // The top-left element receives the initial selection.
                if (vertical == 0 && horizontal == 0)
					selList[vertical][horizontal].Select();

                // A new Navigation starts with all four links empty, so an edge with no loop and
                // no override leaves that direction with nowhere to go.
                var navigation = new Navigation();
				navigation.mode = Navigation.Mode.Explicit;

                // In the top row, VerticalLoop wraps Up to the bottom row, and TopSelectable, when
                // set, replaces that link.
                if (vertical == 0)
				{
					int tempIndex = horizontal;
					if (horizontal > selList[selList.Count - 1].Count - 1)
						tempIndex = selList[selList.Count - 1].Count - 1;

                    if (param.VerticalLoop)
                        navigation.selectOnUp = selList[selList.Count - 1][tempIndex];

                    if (param.TopSelectable != null)
                        navigation.selectOnUp = param.TopSelectable;
                }
				else
				{
					int tempIndex = horizontal;
					if (horizontal > selList[vertical - 1].Count - 1)
						tempIndex = selList[vertical - 1].Count - 1;

					navigation.selectOnUp = selList[vertical - 1][tempIndex];
				}

				// With only one row, this row is both first and last, so both edge branches run
				// and Up and Down can point into the same row.
				if (vertical == selList.Count - 1)
				{
					int tempIndex = horizontal;
					if (horizontal > selList[0].Count - 1)
						tempIndex = selList[0].Count - 1;

                    if (param.VerticalLoop)
                        navigation.selectOnDown = selList[0][tempIndex];

                    if (param.BtmSelectable != null)
                        navigation.selectOnDown = param.BtmSelectable;
                }
				else
				{
					int tempIndex = horizontal;
					if (horizontal > selList[vertical + 1].Count - 1)
						tempIndex = selList[vertical + 1].Count - 1;

					navigation.selectOnDown = selList[vertical + 1][tempIndex];
				}

				// In a one-element row the element is both first and last. With SideLoop on, Left
				// and Right then both point back to itself.
				if (horizontal == 0)
				{
                    if (param.SideLoop)
                        navigation.selectOnLeft = selList[vertical][selList[vertical].Count - 1];

                    if (param.LeftSelectable != null)
                        navigation.selectOnLeft = param.LeftSelectable;

                    // This Right link for column 0 can be overwritten by the last-column branch
                    // below when the row has only one element.
                    if (selList[vertical].Count > 1)
						navigation.selectOnRight = selList[vertical][horizontal + 1];
				}
				if (horizontal == selList[vertical].Count - 1)
				{
					if (param.SideLoop)
						navigation.selectOnRight = selList[vertical][0];

                    if (param.RightSelectable != null)
                        navigation.selectOnRight = param.RightSelectable;

                    if (horizontal > 0)
                        navigation.selectOnLeft = selList[vertical][horizontal - 1];
				}
				else if (horizontal > 0)
				{
					navigation.selectOnLeft = selList[vertical][horizontal - 1];
					navigation.selectOnRight = selList[vertical][horizontal + 1];
				}

				// Navigation is a struct, so the finished value has to be assigned back for it to
				// take effect.
				selList[vertical][horizontal].navigation = navigation;
			}
		}
	}
}
