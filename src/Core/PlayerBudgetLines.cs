using System;
using System.Collections.Generic;

namespace BudgetingPlugin.Core;

/// <summary>
/// What a player's avatar says when money falls short.
/// </summary>
public static class PlayerBudgetLines
{
    public enum LineTypes
    {
        NotEnoughMoney,
        NotEnoughMoneyEvenWithOffshoreBankAccountLines,
        NotEnoughMoneyToGive,
    }

    private static readonly Random Random = new();

    private static readonly Dictionary<LineTypes, string[]> Lines = new()
    {
        [LineTypes.NotEnoughMoney] = new[] { "I can't afford this.", "My wallet is empty!", "Guess I'm broke." },
        [LineTypes.NotEnoughMoneyEvenWithOffshoreBankAccountLines] =
            new[] { "Not even the offshore account covers this.", "We're broke, offshore too!" },
        [LineTypes.NotEnoughMoneyToGive] = new[] { "I've got nothing to give.", "My pockets are empty." },
    };

    /// <summary>One of the lines of that type, picked at random.</summary>
    public static string GetRandomLine(LineTypes type)
    {
        string[] lines = Lines[type];
        return lines[Random.Next(lines.Length)];
    }

    /// <summary>The local player's avatar says the line.</summary>
    public static void SaySomethingStupid(string line) => PlayerAvatar.instance.ChatMessageSend(line);
}
