/*
 * Static settings read through the class itself: seven symbol sprite names, a symbol count, a cell
 * count and a down flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PayData{
	public PayData(){

	}
	public static int totalSymbols = 7;
	public static string[] itemName = new string[]{"icon_fangyu","icon_g_shayu","icon_gaiputi","icon_haigui","icon_jinqiangyu_gold","icon_sale_coin_1","icon_sale_crystal_1"};
	public static bool down = true;
	public static int totalCell = 7;
}
