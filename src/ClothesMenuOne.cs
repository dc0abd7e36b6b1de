/*
 * Drives the top-level clothing part tabs UP, MID and DOWN, and fills a ClothesMenuTwo list with
 * the MenuData whose Tag is 1, 2 or 3 respectively. Init must run first, because it stores the
 * full list and the two callbacks that the other methods use. A user toggle goes through the
 * partSelect callback, which receives the refill as an Action and decides when to run it.
 * SimulationToggleChanged refills directly, without that callback and without raising a click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClothesMenuOne : MonoBehaviour
{
    public Toggle up;
    public Toggle mid;
    public Toggle down;
    public ClothesMenuTwo menuTwo;
    List<MenuData> allClothes;
    Action<string, string> clothesSelect;
    Action<Action> partSelect;
	public void Init(List<MenuData> allClothes, Action<Action> partSelect, Action<string, string> clothesSelect)
	{
        this.allClothes = allClothes;
        this.partSelect = partSelect;
        this.clothesSelect = clothesSelect;
        up.isOn = true;
        up.Select();
        menuTwo.Init("UP", allClothes.FindAll(md => md.Tag == 1), clothesSelect);
	}
	public void OnToggleChanged(Toggle tog)
	{
        // Only the toggle that is being switched on acts; the one switching off is ignored.
        if (tog.isOn)
        {
            partSelect(() =>
            {
                if (tog == up)
                {
                    List<MenuData> overclothes = allClothes.FindAll(md => md.Tag == 1);
                    menuTwo.Init("UP", overclothes, clothesSelect);
                    // Raises a click for the first item, named by the third '/'-separated segment
                    // of its path, so "a/b/c.png" gives "c.png". This needs a non-empty list and
                    // at least three segments.
                    EventCenter.MenuTwoItemClick("UP", overclothes[0].ResourcePath.Split('/') [2]);
                }
                else if (tog == mid)
                {
                    List<MenuData> Inclothes = allClothes.FindAll(md => md.Tag == 2);
                    menuTwo.Init("MID", Inclothes, clothesSelect);
                    EventCenter.MenuTwoItemClick("MID", Inclothes[0].ResourcePath.Split('/')[2]);
                }
                else if (tog == down)
                {
                    List<MenuData> bottomclothes = allClothes.FindAll(md => md.Tag == 3);
                    menuTwo.Init("DOWN", allClothes.FindAll(md => md.Tag == 3), clothesSelect);
                    EventCenter.MenuTwoItemClick("DOWN", bottomclothes[0].ResourcePath.Split('/')[2]);
                }
            });
        }
	}
    public void SimulationToggleChanged(string part)
    {
        if (part == "UP")
        {
            up.isOn = true;
            menuTwo.Init("UP", allClothes.FindAll(md => md.Tag == 1), clothesSelect);
        }
        else if (part == "MID")
        {
            mid.isOn = true;
            menuTwo.Init("MID", allClothes.FindAll(md => md.Tag == 2), clothesSelect);
        }
        else if (part == "DOWN")
        {
            down.isOn = true;
            menuTwo.Init("DOWN", allClothes.FindAll(md => md.Tag == 3), clothesSelect);
        }
    }
}
