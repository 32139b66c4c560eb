/*
 * Tracks money with a pending ledger: transactions and daily expenses queue in a PlayerBalance,
 * and FlushBalance adds their sum to money and empties it. Sales in the "Paintings" category also
 * update the count and total behind averagePaintingPrice.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("")]
public class PlayerEconomy : MonoBehaviour {
	// Amount of money the player has.
	public int money { get; private set; }
	[SerializeField, TweakableField(TweakableField.Options.DEFAULT)]
	private int startMoney = 300;
	private PlayerBalance playerBudget = new PlayerBalance();

	public PlayerBalance PlayerBudget 
	{
		get {
            return playerBudget;
		}
	}

	private int totalPaintingSoldValue;

	public int paintingsSold { get; private set; }

	public float averagePaintingPrice { get {
			return (float)totalPaintingSoldValue / paintingsSold;
	}}

	void Start () {
		paintingsSold = 0;
		totalPaintingSoldValue = 0;
        money = startMoney;
        // The first day's expenses are queued at once.
        AddDailyExpenses();
    }
	
	public void AddTransaction(int money, string category, string name) {
		if (category.Equals("Paintings"))
		{
			paintingsSold++;
			totalPaintingSoldValue += money;
			// GameManager receives OnPaintingSold for sales only.
			GameManager.inst.SendMessage ("OnPaintingSold");
		}
        playerBudget.AddBalanceItem(category, name, money);
	}

	//Resets the Playerbudget
	public void FlushBalance() {
        // Expenses are negative amounts, so they lower money.
        money += playerBudget.budgetItems.SelectMany(arr => arr.Value).Sum(v => v.amount);
        playerBudget.budgetItems.Clear();
	}
    public void AddDailyExpenses()
    {
        // day grows with the square of elapsed level time: at 533 s it is 1.25, so Wine is
        // (int)(-17.19) = -17 and Baguettes (int)(-7.5) = -7.
        float day = 1 + ((Time.timeSinceLevelLoad / 533f) * (Time.timeSinceLevelLoad / 533)) / 4;
        playerBudget.AddBalanceItem("Other", "Rent", -23);
        playerBudget.AddBalanceItem("Other", "Wine", (int)(-11 * day*day));
        playerBudget.AddBalanceItem("Other", "Baguettes", (int)(-6 * day));
    }
}
