/*
 * Stand-in for the game's own classes (global namespace), only what the plug-in calls, doing that
 * work on the stand-in scene graph. Methods that the plug-in patches are kept from inlining, so the
 * patches take effect. Not the game.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public static float m_foodRate = 1f;

    /// <summary>The game would bring the player back here; the stand-in has nothing to do.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void _RequestRespawn()
    {
    }
}

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public SharedData m_shared = new SharedData();
    }

    public class SharedData
    {
        public string m_name;
        public float m_foodBurnTime;
    }
}

public class Inventory
{
    public float m_totalWeight;
    public float GetTotalWeight() => m_totalWeight;
}

public class Character : MonoBehaviour
{
    public bool m_boss;
    public float m_health = 25f, m_maxHealth = 25f;
    public bool IsBoss() => m_boss;
    public virtual bool IsPlayer() => false;
    public float GetHealth() => m_health;
    public float GetMaxHealth() => m_maxHealth;
}

public class Player : Character
{
    public static Player m_localPlayer;
    public List<Food> m_foods = new List<Food>();
    public float m_stamina = 50f, m_maxStamina = 50f, m_eitr, m_maxEitr, m_maxCarryWeight = 300f;
    private readonly Inventory m_inventory = new Inventory();

    public class Food
    {
        public ItemDrop.ItemData m_item;
        public float m_time;
    }

    public override bool IsPlayer() => true;
    public Inventory GetInventory() => m_inventory;
    public float GetMaxCarryWeight() => m_maxCarryWeight;
    public List<Food> GetFoods() => m_foods;
    public float GetStamina() => m_stamina;
    public float GetMaxStamina() => m_maxStamina;
    public float GetEitr() => m_eitr;
    public float GetMaxEitr() => m_maxEitr;

    /// <summary>Up to three foods at once; each burns down with the game's food rate.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EatFood(ItemDrop.ItemData item)
    {
        // Only the count of three is checked here; the game also refuses a food the player cannot
        // eat yet, and it can refresh a food already eaten instead of adding a second one.
        if (m_foods.Count >= 3) return false;
        m_foods.Add(new Food { m_item = item, m_time = item.m_shared.m_foodBurnTime });
        return true;
    }

    private void Update()
    {
        foreach (Food food in m_foods) food.m_time -= Time.deltaTime * Game.m_foodRate;
        m_foods.RemoveAll(f => f.m_time <= 0f);
    }
}

public class Hud : MonoBehaviour
{
    public static Hud instance;
    public GameObject m_rootObject;

    /// <summary>
    /// This only records the instance here; the game's Hud.Awake also sets up the HUD itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;
}

public class InventoryGui : MonoBehaviour
{
    public static InventoryGui instance;
    public RectTransform m_container;
    public RectTransform m_player;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;

    /// <summary>Fills one requirement row: the amount, white when the player has enough, red when not.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetupRequirement(Transform elementRoot, int amount, bool enough)
    {
        TMP_Text text = elementRoot.Find("res_amount").GetComponent<TMP_Text>();
        text.text = amount.ToString();
        text.color = enough ? Color.white : Color.red;
    }
}

public class BuildUi : MonoBehaviour
{
    public List<BuildUiPieceButton> m_pieceButtons = new List<BuildUiPieceButton>();
    public GameObject m_tagList;

    /// <summary>Shows one button per piece the selected tool offers.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePieceButtons(int pieces)
    {
        for (int i = 0; i < m_pieceButtons.Count; i++) m_pieceButtons[i].gameObject.SetActive(i < pieces);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetTagListActive(bool active) => m_tagList.SetActive(active);
}

public class BuildUiPieceButton : MonoBehaviour
{
    public Image m_icon;

    /// <summary>A piece whose requirements the player lacks gets a translucent yellow icon.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateRequirements(bool enough) => m_icon.color = enough ? Color.white : new Color(1f, 1f, 0f, 0.75f);
}

public class DamageText : MonoBehaviour
{
    public static DamageText instance;
    public List<WorldTextInstance> m_worldTexts = new List<WorldTextInstance>();

    public enum TextType { Normal, Resistant, Weak, Immune, Heal, TooHard }

    public class WorldTextInstance
    {
        public GameObject m_gui;
        public TMP_Text m_textField;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddInworldText(TextType type, Vector3 pos, float distance, string text, bool mySelf)
    {
        // The text type, position, distance and mySelf are ignored here; the game uses them for
        // the text's colour, where it stands and whether it is shown at all.
        var gui = new GameObject("text", typeof(RectTransform), typeof(TMP_Text));
        gui.transform.SetParent(transform, false);
        var field = gui.GetComponent<TMP_Text>();
        field.text = text;
        m_worldTexts.Add(new WorldTextInstance { m_gui = gui, m_textField = field });
    }
}

public class EnemyHud : MonoBehaviour
{
    public static EnemyHud instance;
    public GameObject m_baseHud;
    public GameObject m_baseHudBoss;
    public Dictionary<Character, HudData> m_huds = new Dictionary<Character, HudData>();

    public class HudData
    {
        public Character m_character;
        public GameObject m_gui;
        public bool m_isMount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;

    /// <summary>Gives a character its hud, copied from the boss or the normal template.</summary>
    public HudData ShowHud(Character character, bool isMount = false)
    {
        // A new hud is made on every call here, and a second call for the same character replaces
        // its entry; the game keeps the existing hud of a character that already has one.
        GameObject gui = Instantiate(character.IsBoss() ? m_baseHudBoss : m_baseHud, transform, false);
        gui.SetActive(true);
        return m_huds[character] = new HudData { m_character = character, m_gui = gui, m_isMount = isMount };
    }
}

public class GuiBar : MonoBehaviour
{
    public RectTransform m_bar;
    public Image m_barImage;
    private float m_width = -1f;

    /// <summary>Sizes the bar to the given share of its full width.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBar(float i)
    {
        if (m_width < 0f) m_width = m_bar.sizeDelta.x;
        m_bar.sizeDelta = new Vector2(m_width * i, m_bar.sizeDelta.y);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetColor(Color color) => m_barImage.color = color;
}

public class TextInput : MonoBehaviour
{
    public static TextInput instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;
}

public class TextViewer : MonoBehaviour
{
    public static TextViewer instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => instance = this;
}

public class PlayerCustomizaton : MonoBehaviour
{
    public static PlayerCustomizaton instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable() => instance = this;
}
