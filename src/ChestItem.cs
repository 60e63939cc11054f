/*
 * Drives a treasure chest's animation, particle effects and sounds from press, release and click
 * input, then raises events. Setup picks the VFX set whose frequency matches the chest config,
 * falling back to the first set, and shows its idle particles. A press shows peek particles,
 * crossfades to a slight-open clip and records a tap deadline. A release reverts, and a click
 * before the deadline starts the open sequence. ForceOpen sets isOpened, which blocks every later
 * peek, close and open call, then runs a coroutine that plays the clips one after another before
 * raising Opened. When the chest has no usable animation, only Opened is raised.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class ChestItem : MonoBehaviour, Symbolic
{
    /// <summary>
    /// Each constant is a clip name in the treasureChest Animation; every step of the open sequence
    /// plays one clip and then waits for that clip's length.
    /// </summary>
    private const string SHUT = "slightopen";
    private const string SPINSTART = "still";
    private const string SPINLOOP = "slightclose";
    private const string SPINEND = "spindown";
    private const string OPEN = "open";
    private const string CLOSED = "closed";

    [SerializeField]
    private Animation treasureChest;

    [SerializeField]
    internal ChestVFX[] chestVfx;

    [SerializeField]
    private float delayBeforeOpening = 0.25f;

    [SerializeField]
    private float openVfxOffset = -1f;

    [Serializable]
    internal class ChestVFX
    {
        [SerializeField]
        internal com.torvinex.wolf.config.ChestFrequency frequency;

        [SerializeField]
        internal GameObject peek;

        [SerializeField]
        internal GameObject idle;

        [SerializeField]
        internal GameObject spin;

        [SerializeField]
        internal GameObject openPrefab;

        /// <summary>
        /// Multiplies the loop clip's length in the open sequence; 2 with a 0.5 s clip gives a 1 s
        /// spin.
        /// </summary>
        [SerializeField]
        internal int numRevolutions = 2;
    }

    private ChestVFX activeChestVfx;
    private com.torvinex.wolf.config.ClientChestTemplate clientChestConfig;

    public com.torvinex.wolf.commands.RewardTO Reward { get; set; }
    private bool isOpened;
    private float pressMinimumTime = 0.125f;
    /// <summary>
    /// Null until the first press; OnPress sets it to now plus pressMinimumTime, and OnClick opens
    /// only before that moment.
    /// </summary>
    private DateTime? tapTimeout;

    public event Action Opened;
    public event Action OpenStarted;

    public void Start()
    {
        // assumes no 'Idle' animation exists in the asset bundle
        if (treasureChest.GetClip("idle") != null)
        {
            treasureChest.Play("idle");
        }
    }

    public void Setup(com.torvinex.wolf.commands.RewardTO reward, com.torvinex.wolf.config.ClientChestTemplate chestConfig)
    {
        // If there is a chest configuration then we attempt to find a corresponding VFX, otherwise we just take
        // the first VFX for the chest.
        if (chestConfig != null)
        {
            // With no matching frequency the first entry is used; with an empty array
            // activeChestVfx stays null and each VFX call below skips through ?.
            activeChestVfx = chestVfx.FirstOrDefault(vfx => vfx.frequency == chestConfig.chestFrequency) 
                ?? chestVfx.FirstOrDefault();
        }
        else
        {
            activeChestVfx = chestVfx.FirstOrDefault();
        }

        clientChestConfig = chestConfig;

        // This stops the newly chosen set, not a set picked by an earlier Setup, then shows only
        // its idle effects.
        StopAllParticles();
        StartParticles(activeChestVfx?.idle);
    }

    public void OnPress(bool start)
    {
        if (start)
        {
            SlightOpen();
            tapTimeout = DateTime.Now.AddSeconds(pressMinimumTime);
        }
        else
        {
            SlightClose();
        }
    }

    public void OnClick()
    {
        // Example: a press at t sets the deadline to t+0.125 s; a click at t+0.1 opens, a click at
        // t+0.2 returns. With no press yet the click opens.
        if (tapTimeout != null && DateTime.Now >= tapTimeout)
        {
            return;
        }

        ForceOpen();
    }

    /// <summary>
    /// Mouse position wins over touch; only the first touch is read, and null means neither input
    /// is present.
    /// </summary>
    private static Vector2? GetInputPosition()
    {
        if (Input.mousePresent)
        {
            return Input.mousePosition;
        }

        if (Input.touchCount > 0)
        {
            return Input.touches.First().position;
        }

        return null;
    }

    public void SlightOpen()
    {
        if (isOpened)
        {
            return;
        }

        StartParticles(activeChestVfx?.peek);

        // assumes no shut exists in the asset bundle and just does nothing
        if (treasureChest.GetClip(SHUT) != null)
        {
            treasureChest.CrossFade(SHUT);
        }
    }

    public void ForceOpen()
    {
        // Together with the flag set below, this makes OpenStarted fire at most once per instance.
        if (isOpened)
        {
            return;
        }

        if (OpenStarted != null)
        {
            OpenStarted();
        }

        // Set before the coroutine starts so that presses, releases and further clicks during the
        // animation are ignored.
        isOpened = true;
        StartCoroutine(ForceOpenTask());
    }

    private IEnumerator ForceOpenTask()
    {
        // if the chest isn't animated skip the animations and just do the callbacks
        if (treasureChest != null && treasureChest.gameObject.activeInHierarchy && treasureChest.GetClip(SHUT) != null)
        {
            StopParticles(activeChestVfx?.peek);
            // Idle is deactivated at once, while peek only loses emission and renderers.
            StopParticles(activeChestVfx?.idle, true);

            treasureChest.CrossFade(SHUT);
            Sound.PostEvent("chest_spin");

            var chestOpenSound = GetChestOpenSound();

            if (!string.IsNullOrEmpty(chestOpenSound))
            {
                Sound.PostEvent(chestOpenSound);
            }


            // Each wait uses the clip's own length, so the next clip starts only after the
            // previous one has finished.
            yield return new WaitForSeconds(treasureChest[SHUT].length);

            treasureChest.Play(SPINSTART);

            yield return new WaitForSeconds(treasureChest[SPINSTART].length);

            StartParticles(activeChestVfx?.spin);

            // With no VFX set the loop runs for one clip length.
            var numRevolutions = activeChestVfx == null ? 1 : activeChestVfx.numRevolutions;

            treasureChest.Play(SPINLOOP);

            // Example: a 0.4 s loop clip with 2 revolutions waits 0.8 s.
            yield return new WaitForSeconds(treasureChest[SPINLOOP].length * numRevolutions);

            StopParticles(activeChestVfx?.spin);

            treasureChest.Play(SPINEND);

            yield return new WaitForSeconds(treasureChest[SPINEND].length);

            treasureChest.Play(OPEN);

            if (activeChestVfx != null && activeChestVfx.openPrefab != null)
            {
                // The open effect is added through RootUI rather than under the chest, then moved
                // to the chest position shifted in z.
                var vfx = RootUI.Instance.Add(activeChestVfx.openPrefab);
                vfx.transform.position = transform.position + new Vector3(0f, 0f, openVfxOffset);
            }

            Sound.PostEvent("chest_open");
            // The closed clip and Opened wait for the open clip plus delayBeforeOpening, 0.25 s by
            // default.
            yield return new WaitForSeconds(treasureChest[OPEN].length + delayBeforeOpening);

            treasureChest.Play(CLOSED);
        }

        if (Opened != null)
        {
            Opened();
        }
    }

    public void SlightClose()
    {
        if (isOpened)
        {
            return;
        }

        StopParticles(activeChestVfx?.peek);

        // Reverts a press: crossfades toward the loop clip, then toward idle over 0.2 s.
        treasureChest.CrossFade(SPINLOOP);
        treasureChest.CrossFade("idle", 0.2f);
    }

    /// <summary>
    /// Activates the root, then switches emission and renderers back on for all children, undoing
    /// StopParticles.
    /// </summary>
    private void StartParticles(GameObject root)
    {
        if (root != null)
        {
            root.SetActive(true);
            foreach (var part in root.GetComponentsInChildren<ParticleSystem>())
            {
                part.enableEmission = true;
            }

            foreach (var rend in root.GetComponentsInChildren<Renderer>())
            {
                rend.enabled = true;
            }
        }
    }

    /// <summary>
    /// Without immediate the root stays active and only emission and renderers are switched off.
    /// </summary>
    private void StopParticles(GameObject root, bool immediate = false)
    {
        if (root != null)
        {
            if (immediate)
            {
                root.SetActive(false);
            }

            foreach (var part in root.GetComponentsInChildren<ParticleSystem>())
            {
                part.enableEmission = false;
            }

            foreach (var rend in root.GetComponentsInChildren<Renderer>())
            {
                rend.enabled = false;
            }
        }
    }

    public void StopAllParticles()
    {
        if (activeChestVfx != null)
        {
            StopParticles(activeChestVfx.peek, true);
            StopParticles(activeChestVfx.spin, true);
            StopParticles(activeChestVfx.idle, true);
        }
    }

    /// <summary>
    /// Only three frequencies have a sound; any other frequency or a null config returns null, and
    /// ForceOpenTask then posts no open sound.
    /// </summary>
    private string GetChestOpenSound()
    {
        if (clientChestConfig != null)
        {
            switch (clientChestConfig.chestFrequency)
            {
                case global::com.torvinex.wolf.config.ChestFrequency.Common: return "chestopen_common";
                case global::com.torvinex.wolf.config.ChestFrequency.Uncommon: return "chestopen_rare";
                case global::com.torvinex.wolf.config.ChestFrequency.Rare: return "chestopen_epic";
            }
        }

        return null;
    }
}
