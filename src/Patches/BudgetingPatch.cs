using System.Collections.Generic;
using System.Linq;
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using HarmonyLib;
using UnityEngine;

namespace BudgetingPlugin.Patches;

/// <summary>
/// After the shop is set up, the host splits newly available team money into per-player shares.
/// </summary>
[HarmonyPatch(typeof(ShopManager))]
public static class BudgetingPatch
{
    [HarmonyPostfix]
    [HarmonyPatch("ShopInitialize")]
    private static void ShopInitialize_Postfix(ShopManager __instance)
    {
	    // Created on every peer before the host check, so clients can receive shares.
	    // DontDestroyOnLoad keeps it alive across scene loads.
	    if (BudgetingNetwork.Instance == null)
	    {
		    GameObject go = new GameObject("BudgetingNetwork");
		    Object.DontDestroyOnLoad(go);
		    go.AddComponent<BudgetingNetwork>();
	    }
	    
        if (!SemiFunc.IsMasterClientOrSingleplayer()) return;
        
        // totalCurrency counts in thousands and shares in raw units, so 12 becomes 12000.
        int actualTotalCurrency = __instance.totalCurrency * 1000;
        // With no team money, the existing shares are left as they are.
        if (actualTotalCurrency == 0) return;
	    
	    List<PlayerAvatar> players = SemiFunc.PlayerGetList();
	    BudgetingStats.Instance.setPlayers(players);
	
	    double[] weights = GetWeights();
        
        var shares = BudgetingStats.Instance.getShares();
        int currentTotal = 0;
        foreach (int val in shares.Values) currentTotal += val;
        // Only what isn't already assigned is split. A total of 12000 with 9000 already held
        // leaves 3000.
        int remainingCurrency = actualTotalCurrency - currentTotal;
        
        var playerStandings = BudgetingStats.Instance.GetPlayerStandings();
        var orderedActors = playerStandings.SelectMany(tier => tier).ToArray();

        
        // Always true in offshore mode. Otherwise it holds only when the standings list one actor
        // per player.
        bool useWeights = true;
        if (PluginConfig.DesiredDist.Value != "Offshore Bank Account")
        {
	        useWeights = orderedActors.Length == players.Count;
        }
        
        // Tied players get the average of their tier's weights, so equal standing earns an equal
        // share.
        var adjustedWeights = useWeights ? 
	        BudgetWeights.AveragePerTieGroup(weights, playerStandings.Select(tier => tier.Length).ToArray()) : weights;
        var rawShares = BudgetDistribution.SelectShares(remainingCurrency, adjustedWeights, players.Count, useWeights);

        int targetCount = players.Count;
        if (PluginConfig.DesiredDist.Value == "Offshore Bank Account")
        {
	        targetCount++; // Account for "offshore" account - technically isn't one, but acts like one
        }
        
        var newShares = new Dictionary<int, int>(targetCount);

	    AddTotals(players, rawShares, orderedActors, newShares);

	    BudgetingStats.Instance.setShares(newShares);
	    // The host stores the shares first, then sends them to the other players.
	    BudgetingNetwork.Instance?.SendShares(newShares);
    }
    
    /// <summary>
    /// Adds the updated currency to each player
    /// </summary>
    /// <param name="players">A LIST of all players</param>
    /// <param name="rawShares">SHOULD ALWAYS be rawShares (in number format)</param>
    /// <param name="rankedActors"> Should be an array of actor numbers.</param>
    /// <param name="shares">Receives the updated totals by actor number</param>
    private static void AddTotals(List<PlayerAvatar> players, int[] rawShares, int[] rankedActors, Dictionary<int, int> shares)
    {
	    // Shares follow standing order only when the standings list exactly one actor per player.
	    bool assignedByRanking = rankedActors.Length == players.Count;

	    if (PluginConfig.DesiredDist.Value != "Offshore Bank Account")
	    {
		    if (rankedActors.Length != 0 && !assignedByRanking)
		    {
			    BudgetingPlugin.Logger.LogError($"[BudgetingPlugin] Standings count ({rankedActors.Length}) != player count ({players.Count}); falling back to positional assignment. Likely an indexing issue between Weighting and 'Standing' logic.");
		    }
	    }
	    
	    // Add it to the share by actorNumber (id)
	    for (int i = 0; i < players.Count; i++)
	    {
		    // A player with no owning view falls back to its list index as the key.
		    int actorNumber = assignedByRanking ? rankedActors[i]: players[i].photonView?.Owner?.ActorNumber ?? i;
		    
		    int currentShare = BudgetingStats.Instance.getShare(actorNumber);
		    // Adds to the player's current share, so wallets build up over successive shops.
		    int newTotal = currentShare + rawShares[i];
		    shares[actorNumber] = newTotal;
	    }

	    // Like the wallets, the pool adds the last raw share to what it already holds.
	    if (PluginConfig.DesiredDist.Value == "Offshore Bank Account")
	    {
		    // Should be the last value in the rawShares
		    shares[BudgetingStats.Instance.offshoreBankAccountId] = BudgetingStats.Instance.getOffshoreShare() + rawShares[^1];
	    }
    }

    /// <summary>
    /// Offshore mode asks for one extra weight, so the array holds players + 1 entries and the last
    /// one is the pool's.
    /// </summary>
    private static double[] GetWeights()
    {
	    List<PlayerAvatar> players = BudgetingStats.Instance.getPlayers();
	    int targetCount = players.Count;
	    if (PluginConfig.DesiredDist.Value == "Offshore Bank Account")
	    {
		    targetCount++; // Account for "offshore" account - technically isn't one, but acts like one
	    }
	    
	    return BudgetWeights.GetWeights(targetCount, PluginConfig.DesiredDist.Value);
    }
    
}
