/*
 * Builds the in-app purchase pack list, fixed prices and per-tool prices from a tuning bag, and
 * answers lookups on them. The constructor reads four packs, Small through Majestic, each with a
 * base amount, a bonus (none for Small) and a store product id. It also reads the continue,
 * lives-refill and gate-unlock prices, and one price per ability type for indices 0 to 17. Lookups
 * scan the pack list by size or product id and return null when nothing matches.
 * GetCheapestCurrencyPackForAmount picks the pack with the smallest base amount that still covers
 * the request.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class CurrencyPackTuningData
{
    public CurrencyPackTuningData(CurrencyTuningData.CurrencyPackSize size, int amount, int bonusAmount, string productId)
    {
        Size = size;
        Amount = amount;
        ExtraBonusAmount = bonusAmount;
        ProductId = productId;
    }

    public CurrencyTuningData.CurrencyPackSize Size { get; private set; }

    public int Amount { get; private set; }

    public int ExtraBonusAmount { get; private set; }

    public string ProductId { get; private set; }

    /// <summary>
    /// Example: an Amount of 500 with an ExtraBonusAmount of 50 gives 550.
    /// </summary>
    public int TotalPackAmount { get { return Amount + ExtraBonusAmount; } }
}

public class CurrencyTuningData
{
    public enum CurrencyPackSize
    {
        None,
        Small,
        Medium,
        Big,
        Majestic
    } 

	/// <summary>
	/// Packs are added in size order. None is never added, so looking up None returns null.
	/// </summary>
	private List<CurrencyPackTuningData> _currencyPacks = new List<CurrencyPackTuningData>();
	private Dictionary<Game.ActorAbilityType, int> _toolPrices = new Dictionary<Game.ActorAbilityType, int>();

    public CurrencyTuningData(TuningBag bag)
	{
        _currencyPacks.Add( new CurrencyPackTuningData(CurrencyPackSize.Small, bag.GetInt("currency_pack_amount_small"), 0, bag.GetString("currency_pack_productid_small")) );
        _currencyPacks.Add( new CurrencyPackTuningData(CurrencyPackSize.Medium, bag.GetInt("currency_pack_amount_medium"), bag.GetInt("currency_pack_amount_medium_extra"), bag.GetString("currency_pack_productid_medium")) );
        _currencyPacks.Add( new CurrencyPackTuningData(CurrencyPackSize.Big, bag.GetInt("currency_pack_amount_big"), bag.GetInt("currency_pack_amount_big_extra"), bag.GetString("currency_pack_productid_big")) );
        _currencyPacks.Add( new CurrencyPackTuningData(CurrencyPackSize.Majestic, bag.GetInt("currency_pack_amount_majestic"), bag.GetInt("currency_pack_amount_majestic_extra"), bag.GetString("currency_pack_productid_majestic")) );

        ContinuePrice = bag.GetInt("continue_price");
        LivesRefillPrice = bag.GetInt("lives_refill_price");
        GateUnlockPrice = bag.GetInt("gate_unlock_price");

		// Each key is "tool_price_" followed by the enum name of the ability index, for example
		// the name of ability 0 for i=0.
		for(int i = 0; i < 18; i++)
		{
			Game.ActorAbilityType abilityType = (Game.ActorAbilityType)i;

			int price = bag.GetInt("tool_price_" + Enum.GetName(typeof(Game.ActorAbilityType), abilityType));
			_toolPrices.Add(abilityType, price);
		}
	}

	public int ContinuePrice { get; private set; }
	public int LivesRefillPrice { get; private set; }
    public int GateUnlockPrice { get; private set; }

	public int GetToolPrice(Game.ActorAbilityType toolType)
	{
		// Tools without an entry cost 0.
		return _toolPrices.ContainsKey(toolType) ? _toolPrices[toolType] : 0;
	}

    public CurrencyPackTuningData GetCurrencyPackTuningData(CurrencyPackSize size)
    {
        for (int i = 0; i < _currencyPacks.Count; ++i)
        {
            if (_currencyPacks[i].Size == size)
                return _currencyPacks[i];
        }

        return null;
    }

    public CurrencyPackTuningData GetCurrencyPackTuningData(string productId)
    {
        for (int i = 0; i < _currencyPacks.Count; ++i)
        {
            // String equality is used, so a null productId matches only a pack whose id is also
            // null.
            if (_currencyPacks[i].ProductId == productId)
                return _currencyPacks[i];
        }

        return null;
    }

    public CurrencyPackTuningData GetCheapestCurrencyPackForAmount(int amount)
    {
        CurrencyPackTuningData ctd = null;
        for (int i = 0; i < _currencyPacks.Count; ++i)
        {
            // Only the base Amount is compared; the bonus is ignored. Example: with amounts 100,
            // 300, 700 and 1500, a request for 250 gives the 300 pack, and a request for 2000
            // gives null. On equal amounts the earlier pack is kept.
            if (_currencyPacks[i].Amount >= amount)
            {
                if (ctd == null || _currencyPacks[i].Amount < ctd.Amount)
                {
                    ctd = _currencyPacks[i];
                }
            }
        }

        return ctd;
    }
}
