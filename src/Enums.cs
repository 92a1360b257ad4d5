/// <summary>
/// The game's enums, with the values its files name (rides and skins: one per ride).
/// </summary>
public enum GameStates
{
    Idle,
    ShowingTask,
    Playing,
    PlayingOpenUi,
    Paused,
    CheckOutAnimatoin,
    Paying,
    ShowingResult,
    GameOver
}

public enum Characters
{
    Hippo,
    George,
    Dad,
    Cashier,
    PayedGUI
}

public enum Players
{
    Dad,
    George,
    Hippo,
    Mia
}

public enum Attraction
{
    Carusel,
    SpaceShip,
    Slide,
    BallsPool
}

public enum ShelveTypes
{
    Fruits,
    Vegetables,
    Bottles,
    Garden,
    Toys,
    Shoes,
    Other
}

/// <summary>
/// Keys of SortingLayerChanger.sortingLayerDic.
/// </summary>
public enum SortingLayer
{
    DEFAULT,
    BACK,
    PREMIDDLE,
    MIDDLE,
    UPPERMIDLE,
    FRONT,
    INTERFACE,
    MOTHER,
    FATHER,
    HIPPO,
    GEORGE
}

public enum FullTrolleyAction
{
    PutBack,
    PopOutFirst
}

/// <summary>
/// Keys of OBTAVEL.BufferManager.
/// </summary>
public enum Vars
{
    IsTicketWon,
    ItemRate
}

/// <summary>
/// The billing products: the helper George and one skin per ride.
/// </summary>
public enum Products
{
    SKU_GEORGE_HELPER,
    SKU_CARUSEL_SKIN,
    SKU_SPACESHIP_SKIN,
    SKU_SLIDE_SKIN,
    SKU_BALLSPOOL_SKIN
}
