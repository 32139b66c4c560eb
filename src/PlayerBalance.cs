/*
 * Keeps ledger entries grouped by category name, creating a category's list on its first entry;
 * each entry holds a name and a signed amount.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerBalance {
    public class BalanceItem {
        public string name;
        public int amount;
        /// <summary>
        /// Stamped with local time when the entry is constructed.
        /// </summary>
        public DateTime timeStamp = DateTime.Now;
    }

    public PlayerBalance() {
        budgetItems = new Dictionary<string, List<BalanceItem>>();
    }

    public Dictionary<string, List<BalanceItem>> budgetItems { get; private set; }

    public void AddBalanceItem(string category, string name, int amount)
    {
        if (!budgetItems.ContainsKey(category))
        {
            budgetItems[category] = new List<BalanceItem>();
        }

        budgetItems[category].Add(new BalanceItem{ name = name, amount = amount });
    }
}
