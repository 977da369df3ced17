/// <summary>
/// Characters in stage order. The first character goes by Type1, Dad and Girl, and the last by
/// Type5 and Dog; Max counts them.
/// </summary>
public enum CharacterType
{
    None = -1,
    Type1 = 0,
    Dad = 0,
    Girl = 0,
    Type2 = 1,
    Type3 = 2,
    Type4 = 3,
    Type5 = 4,
    Dog = 4,
    Max = 5,
}

public enum SceneType
{
    Title,
    Game,
}

/// <summary>
/// The names are shown as they are, so x10 reads "x10".
/// </summary>
public enum eUpgradeLevelUnit
{
    x1,
    x10,
    x100,
    Max,
}

/// <summary>
/// Indexes of PopupManager.ObjButtonGroups.
/// </summary>
public enum PopupButtonType
{
    OK,
    OKIncIcon,
    YesNo,
}

public enum PopupButtonIconType
{
    None,
}

public interface IShopSubView
{
    void Reset();
}
