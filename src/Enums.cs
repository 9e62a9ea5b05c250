/*
 * Shared enumerations for game flow, piece kinds, boosts, level limits, ad kinds, combine shapes
 * and collection goals; they hold values only, with no behavior.
 */
using UnityEngine;


/// <summary>
/// Every state has an explicit number, so moving members around keeps their values; a new state
/// needs a new number.
/// </summary>
public enum GameState
{
    Map = 0,
    PrepareGame = 1,
    Playing = 2,
    Highscore = 3,
    GameOver = 4,
    Pause = 5,
    PreWinAnimations = 6,
    Win = 7,
    WaitForPopup = 8,
    WaitAfterClose = 9,
    BlockedGame = 10,
    Tutorial = 11,
    PreTutorial = 12,
    WaitForPotion = 13,
    PreFailed = 14,
    RegenLevel = 15

}

public enum ItemsTypes
{
    /// <summary>
    /// None
    /// </summary>
    NONE = 0,
    /// <summary>
    /// Vertical stripped
    /// </summary>
    VERTICAL_STRIPPED = 1,
    /// <summary>
    /// Horizontal stripped
    /// </summary>
    HORIZONTAL_STRIPPED = 2,
    /// <summary>
    /// Package
    /// </summary>
    PACKAGE = 3,
    /// <summary>
    /// Colorful bomb
    /// </summary>
    BOMB = 4,
    /// <summary>
    /// Ingredient
    /// </summary>
    INGREDIENT = 5,
};

/// <summary>
/// Values follow declaration order: NONE is 0, HORIZONTAL 1, VERTICAL 2.
/// </summary>
public enum FindSeparating
{
    /// <summary>
    /// No Item
    /// </summary>
    NONE,
    /// <summary>
    /// HORIZONTAL
    /// </summary>
    HORIZONTAL,
    /// <summary>
    /// VERTICAL
    /// </summary>
    VERTICAL
};

/// <summary>
/// None is 8, not 0, so a default-initialized BoostType field reads as ExtraMoves.
/// </summary>
public enum BoostType
{
    ExtraMoves = 0,
    Packages = 1,
    Stripes = 2,
    ExtraTime = 3,
    Bomb = 4,
    Colorful_bomb = 5,
    Hand = 6,
    Random_color = 7,
    None = 8,
};

/// <summary>
/// Two ways a level can be limited; MOVES is 0 and therefore the default value.
/// </summary>
public enum LIMIT
{
    MOVES = 0,
    TIME = 1,
};

/// <summary>
/// Definition for different ad types
/// </summary>
public enum AdType
{
    AdmobInterstitial = 0,
    ChartboostInterstitial = 1,
    UnityAdsVideo = 2
}

/// <summary>
/// Different combine types of items
/// </summary>
public enum CombineType
{
    LShape = 0,
    VShape = 1
}

public enum Ingredients
{
    /// <summary>
    /// No ingredient collect
    /// </summary>
    None = 0,
    /// <summary>
    /// Ingredient 1
    /// </summary>
    Ingredient1 = 1,
    /// <summary>
    /// Ingredient 2
    /// </summary>
    Ingredient2 = 2
}

/// <summary>
/// None is 0 and is the default; Item1 to Item6 carry the numbers 1 to 6.
/// </summary>
public enum CollectItems
{
    /// <summary>
    /// No item to collect
    /// </summary>
    None = 0,
    Item1 = 1,
    Item2 = 2,
    Item3 = 3,
    Item4 = 4,
    Item5 = 5,
    Item6 = 6
}
