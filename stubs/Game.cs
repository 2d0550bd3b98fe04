/*
 * Stand-in for the game's own classes that the add-on patches and reads: not the game, only the
 * members the add-on calls. The crosshair swaps to its invisible sprite while its player aims
 * through a scope and is told of each hit (Hit, an assumption about the game), the pause manager
 * toggles the pause on escape and locks the cursor during play, and the window tween slides its
 * window away on escape.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public bool isAiming;
}

public class Crosshair : MonoBehaviour
{
    public static Crosshair Instance;
    public Image image;
    public Player player;
    public bool canScopeAim;
    public Sprite aimCrosshair;
    public Sprite invisibleCrosshair;

    void Awake() { Instance = this; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Update()
    {
        if (image != null) image.sprite = canScopeAim && player != null && player.isAiming ? invisibleCrosshair : aimCrosshair;
    }

    /// <summary>Called by the game when the player's shot lands on someone.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hit() { }
}

public class PauseManager : MonoBehaviour
{
    public static PauseManager Instance;
    public bool pause;
    public bool chatting;

    void Awake() { Instance = this; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) Menu();
        Cursor.lockState = pause ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = pause;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Menu() { pause = !pause; }
}

public class WindowPositionTween : MonoBehaviour
{
    public bool shown = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) shown = false;
    }
}
