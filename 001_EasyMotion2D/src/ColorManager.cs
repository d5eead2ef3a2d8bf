/// <summary>
/// Maps named color keys to display colors in two forms: Unity Color values from GetColor, and
/// bracketed six-digit hex tags for label text from GetColorNGUI and GetColorHTML. The skill and
/// race helpers turn a SkillID or ERace into one of these keys and then call the matching lookup.
/// Five skills map to the herb keys: attack to root_of_power, agility to frog_legs, defence to
/// guarding_herbs, health to vitality_snail and luck to fortunate_berries. Everything is static and
/// holds no state. Each lookup has its own fallback for keys it has no case for: red, white, an
/// empty string, or "[ffffff]".
/// </summary>
public enum EColor
{
    playerName,
    elf,
    human,
    orc,
    shrooms,
    gold,
    minions,
    buks,
    energy,
    exp,
    back,
    disabled,
    black,
    blue,
    cyan,
    gray,
    green,
    grey,
    magenta,
    red,
    white,
    yellow,
    guarding_herbs,
    root_of_power,
    frog_legs,
    fortunate_berries,
    vitality_snail,
    guarding_mixture,
    potion_of_Power,
    dexterity_potion,
    fortunate_mixture,
    vitality_mixture,
    karma,
    level,
    shrums,
    veliriums,
};



/// <summary>
/// Static lookup holder; nothing here is meant to be instantiated or to keep state between calls.
/// </summary>
public class ColorManager
{
    /// <summary>
    /// Color32 byte values convert implicitly to Color, each channel scaled from 0–255 to 0–1, so
    /// 0xff becomes 1.0.
    /// </summary>
    static public UnityEngine.Color GetColor( EColor color )
    {
        switch( color )
        {
            case EColor.playerName: return new UnityEngine.Color32( 0xfe, 0xa3, 0x88, 0xff );
            case EColor.elf: return new UnityEngine.Color32( 0xad, 0x38, 0xe2, 0xff );
            case EColor.human: return new UnityEngine.Color32( 0xff, 0x84, 0x11, 0xff );
            case EColor.orc: return new UnityEngine.Color32( 0x72, 0xd4, 0x32, 0xff );
            case EColor.shrooms: return new UnityEngine.Color32( 0xbb, 0x44, 0xbb, 0xff );
            case EColor.gold: return new UnityEngine.Color32( 0xeb, 0xb3, 0x1b, 0xff );
            // Alpha 0x00 makes the returned color fully transparent, whatever its RGB bytes.
            case EColor.minions: return new UnityEngine.Color32( 0x00, 0x00, 0x00, 0x00 );
            case EColor.buks: return new UnityEngine.Color32( 0x55, 0xb3, 0x1b, 0xff );
            case EColor.energy: return UnityEngine.Color.green;
            case EColor.exp: return new UnityEngine.Color32( 0x3c, 0xad, 0xce, 0xff );
            case EColor.back: return new UnityEngine.Color32( 0x0f, 0x7b, 0xbb, 0xff );
            case EColor.disabled: return new UnityEngine.Color32( 0x32, 0x32, 0x32, 0xff );
            case EColor.black: return UnityEngine.Color.black;
            case EColor.blue: return UnityEngine.Color.blue;
            case EColor.cyan: return UnityEngine.Color.cyan;
            case EColor.gray: return UnityEngine.Color.gray;
            case EColor.green: return UnityEngine.Color.green;
            case EColor.grey: return UnityEngine.Color.grey;
            case EColor.magenta: return UnityEngine.Color.magenta;
            case EColor.red: return UnityEngine.Color.red;
            case EColor.white: return UnityEngine.Color.white;
            case EColor.yellow: return UnityEngine.Color.yellow;
            // Each herb has the same bytes as its matching mixture or potion below, so
            // guarding_herbs and guarding_mixture look identical, and so do root_of_power and
            // potion_of_Power, and so on.
            case EColor.guarding_herbs: return new UnityEngine.Color32(0xEF,0x6B,0x00,0xff);
            case EColor.root_of_power: return new UnityEngine.Color32(0xFF,0xBA,0x2E,0xff);
            case EColor.frog_legs: return new UnityEngine.Color32(0x54, 0xFE, 0x83, 0xff);
            case EColor.fortunate_berries: return new UnityEngine.Color32(0x7D,0xD6,0xFF,0xff);
            case EColor.vitality_snail: return new UnityEngine.Color32(0xFF,0x35,0x4F,0xff);
            case EColor.guarding_mixture: return new UnityEngine.Color32(0xEF,0x6B,0x00,0xff);
            case EColor.potion_of_Power: return new UnityEngine.Color32(0xFF,0xBA,0x2E,0xff);
            case EColor.dexterity_potion: return new UnityEngine.Color32(0x54,0xFE,0x83,0xff);
            case EColor.fortunate_mixture: return new UnityEngine.Color32(0x7D,0xD6,0xFF,0xff);
            case EColor.vitality_mixture: return new UnityEngine.Color32(0xFF,0x35,0x4F,0xff);
            case EColor.karma: return new UnityEngine.Color32(0xA0,0x71,0xFC,0xff);
        }
        // Keys with no case above, namely level, shrums and veliriums, reach this line and come
        // back red.
        return UnityEngine.Color.red;
    }

    /// <summary>
    /// A skill outside the five listed returns white rather than going through GetColor.
    /// </summary>
    static public UnityEngine.Color GetBoostColorBySkill( SkillID skill )
    {
        switch( skill )
        {
            case SkillID.attack: return ColorManager.GetColor(EColor.root_of_power);
            case SkillID.agility: return ColorManager.GetColor(EColor.frog_legs);
            case SkillID.defence: return ColorManager.GetColor(EColor.guarding_herbs);
            case SkillID.health: return ColorManager.GetColor(EColor.vitality_snail);
            case SkillID.luck: return ColorManager.GetColor(EColor.fortunate_berries);
        }
        return UnityEngine.Color.white;
    }

    /// <summary>
    /// Same mapping as GetBoostColorBySkill, but returns the bracketed tag from GetColorHTML. Any
    /// other skill gives an empty string, which adds no color change when placed in label text.
    /// </summary>
    static public string GetBoostColorBySkillHtml( SkillID skill )
    {
        switch( skill )
        {
            case SkillID.attack: return ColorManager.GetColorHTML( EColor.root_of_power);
            case SkillID.agility: return ColorManager.GetColorHTML( EColor.frog_legs);
            case SkillID.defence: return ColorManager.GetColorHTML(EColor.guarding_herbs);
            case SkillID.health: return ColorManager.GetColorHTML(EColor.vitality_snail);
            case SkillID.luck: return ColorManager.GetColorHTML(EColor.fortunate_berries);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns a tag on every path. The five herb keys all have cases in GetColorNGUI, and any
    /// other skill falls back to the white tag.
    /// </summary>
    static public string GetBoostColorBySkillNGUI(SkillID skill)
    {
        switch (skill)
        {
            case SkillID.attack: return ColorManager.GetColorNGUI(EColor.root_of_power);
            case SkillID.agility: return ColorManager.GetColorNGUI(EColor.frog_legs);
            case SkillID.defence: return ColorManager.GetColorNGUI(EColor.guarding_herbs);
            case SkillID.health: return ColorManager.GetColorNGUI(EColor.vitality_snail);
            case SkillID.luck: return ColorManager.GetColorNGUI(EColor.fortunate_berries);
        }
        return "[ffffff]";
    }

    /// <summary>
    /// Returns the color as lowercase hex in square brackets, for example "[ef6b00]" for
    /// guarding_herbs, ready to prefix label text. Keys with no case, such as black, back or
    /// disabled, return an empty string.
    /// </summary>
    static public string GetColorNGUI(EColor color)
    {
        switch (color)
        {
            case EColor.elf: return "[ad38e2]";
            case EColor.human: return "[ff8411]";
            case EColor.orc: return "[72d432]";
            case EColor.shrooms: return "[bb44bb]";
            case EColor.gold: return "[ebb31b]";
            case EColor.buks: return "[55b31b]";
            case EColor.exp: return "[c3adce]";

            case EColor.playerName: return "[fea388]";
            case EColor.white:  return "[ffffff]";
            // level has a tag here even though GetColor has no case for it and would return red.
            case EColor.level:  return "[feb7b5]";

            case EColor.guarding_herbs: return "[ef6b00]";
            case EColor.root_of_power: return "[ffba2e]";
            case EColor.frog_legs: return "[54fe83]";
            case EColor.fortunate_berries: return "[7dd6ff]";
            case EColor.vitality_snail: return "[ff354f]";
            case EColor.guarding_mixture: return "[ef6b00]";
            case EColor.potion_of_Power: return "[ffba2e]";
            case EColor.dexterity_potion: return "[54fe83]";
            case EColor.fortunate_mixture: return "[7dd6ff]";
            case EColor.vitality_mixture: return "[ff354f]";
            // karma has a tag here but none in GetColorHTML, which returns an empty string for it.
            case EColor.karma: return "[a071fc]";
        }
        return string.Empty;
    }



    /// <summary>
    /// Only elf, human and orc are mapped, each through GetColor with the same-named EColor key.
    /// Any other race value gives white.
    /// </summary>
    static public UnityEngine.Color GetRaceColor( ERace race )
    {
        switch( race )
        {
            case ERace.elf: return GetColor( EColor.elf );
            case ERace.human: return GetColor( EColor.human );
            case ERace.orc: return GetColor( EColor.orc );
        }
        return UnityEngine.Color.white;
    }

    /// <summary>
    /// Produces the same bracketed tag format as GetColorNGUI. The differences are that black has a
    /// tag here and karma does not.
    /// </summary>
    static public string GetColorHTML( EColor color )
    {
        switch( color )
        {
            case EColor.black: return "[000000]";
            case EColor.elf: return "[ad38e2]";
            case EColor.human: return "[ff8411]";
	        case EColor.orc: return "[72d432]";
            case EColor.shrooms: return "[bb44bb]";
            case EColor.gold: return "[ebb31b]";
            case EColor.buks: return "[55b31b]";
            case EColor.exp: return "[c3adce]";

            case EColor.playerName: return "[fea388]";
            case EColor.white:  return "[ffffff]";
            case EColor.level:  return "[feb7b5]";

            case EColor.guarding_herbs: return "[ef6b00]";
            case EColor.root_of_power: return "[ffba2e]";
	        case EColor.frog_legs: return "[54fe83]";
	        case EColor.fortunate_berries: return "[7dd6ff]";
            case EColor.vitality_snail: return "[ff354f]";
            case EColor.guarding_mixture: return "[ef6b00]";
            case EColor.potion_of_Power: return "[ffba2e]";
            case EColor.dexterity_potion: return "[54fe83]";
            case EColor.fortunate_mixture: return "[7dd6ff]";
            case EColor.vitality_mixture: return "[ff354f]";
        }
        return string.Empty;
    }
}
