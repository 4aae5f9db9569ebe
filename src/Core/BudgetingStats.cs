using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetingPlugin.Core;

/// <summary>
/// The players of the current shop and their shares in raw units, keyed by actor number. The pool
/// is kept under offshoreBankAccountId. One per game.
/// </summary>
public class BudgetingStats
{
    public static BudgetingStats Instance { get; } = new();

    /// <summary>
    /// The pool's key: negative, and not the unset -1, so no actor number or list index can take it.
    /// </summary>
    public readonly int offshoreBankAccountId = -2;

    private List<PlayerAvatar> _players = new();
    private Dictionary<int, int> _shares = new();

    public void setPlayers(List<PlayerAvatar> players) => _players = players;
    public List<PlayerAvatar> getPlayers() => _players;

    public Dictionary<int, int> getShares() => _shares;
    /// <summary>Replaces all shares with a copy of the given ones.</summary>
    public void setShares(Dictionary<int, int> shares) => _shares = new Dictionary<int, int>(shares);

    /// <summary>The share of that actor, 0 when unknown.</summary>
    public int getShare(int actorNumber) => _shares.TryGetValue(actorNumber, out int share) ? share : 0;
    public int getOffshoreShare() => getShare(offshoreBankAccountId);

    /// <summary>
    /// The current players' actor numbers grouped by equal wallet, lowest wallet first and list order
    /// inside a tier, so in Ranked mode whoever has least left gets the biggest cut. Players are keyed
    /// as BudgetingPatch.AddTotals keys them: by owner, else by list index.
    /// </summary>
    public int[][] GetPlayerStandings() =>
        _players.Select((player, index) => player.photonView?.Owner?.ActorNumber ?? index)
            .GroupBy(getShare)
            .OrderBy(tier => tier.Key)
            .Select(tier => tier.ToArray())
            .ToArray();

    /// <summary>
    /// Charges an amount and returns what the wallet paid. In Offshore Bank Account mode the wallet pays
    /// as far as it holds and the pool pays the rest; in any other mode the wallet pays it all, even
    /// below 0.
    /// </summary>
    public int deductAmountFromPlayerShare(int actorNumber, int amount, string? mode)
    {
        int wallet = getShare(actorNumber);
        int fromWallet = mode == "Offshore Bank Account" ? Math.Clamp(wallet, 0, amount) : amount;
        _shares[actorNumber] = wallet - fromWallet;
        if (fromWallet < amount) _shares[offshoreBankAccountId] = getOffshoreShare() - (amount - fromWallet);
        return fromWallet;
    }

    /// <summary>Forgets players and shares, as a new game starts with none.</summary>
    public void Nuke()
    {
        _players = new List<PlayerAvatar>();
        _shares = new Dictionary<int, int>();
    }
}
