/*
 * Drives one party slot's look from a SlotState. Awake caches the slot's child objects and starts
 * it at Empty. SetState switches which child is active and sets the slot's scale. GetState reports
 * the last state set. An AllSlot slot is a simpler variant that only changes scale and starts as
 * Disabled, and ActivePhoto shows the live photo until the next SetState hides it.
 */
using UnityEngine;

public class PartySlot : MonoBehaviour
{
    public enum SlotState
    {
        Disabled,
        Enabled,
        Empty,
        Die,
		/// <summary>
		/// Max has no case in SetState, so setting it changes no icons but still hides the live
		/// photo and the rebirth icon.
		/// </summary>
		Max,
    }

    /// <summary>
    /// When true, Awake caches no children and SetState only switches between the two scales.
    /// </summary>
    public bool AllSlot;
    public Vector3 EnabledScale;
    public Vector3 DisabledScale;

    private GameObject Back;
    private GameObject Icon;
    private GameObject Icon_Gray;
    private GameObject Live_Photo;
    public GameObject Icon_Rebirth;
    SlotState State;

    /// <summary>
    /// Children are looked up by exact direct-child name, and each must exist or the .gameObject
    /// access throws.
    /// </summary>
    void Awake()
    {
        if (AllSlot)
        {
            State = SlotState.Disabled;
            return;
        }

        // Only the field is set here, so the visuals stay as authored until SetState is called.
        State = SlotState.Empty;

        Back = transform.FindChild("Back").gameObject;
        Icon = transform.FindChild("Icon").gameObject;
        Icon_Gray = transform.FindChild("Icon Gray").gameObject;
        Live_Photo = transform.FindChild("Live Photo").gameObject;
    }

    public void SetState(SlotState state)
    {
        State = state;

        if (AllSlot)
        {
            // Every state other than Disabled uses EnabledScale here, Die included.
            if (State == SlotState.Disabled)
            {
                transform.localScale = DisabledScale;
            }
            else
            {
                transform.localScale = EnabledScale;
            }

            return;
        }


        switch (state)
        {
            case SlotState.Empty:
                Back.SetActiveRecursively(true);
                Icon.SetActiveRecursively(false);
                Icon_Gray.SetActiveRecursively(false);
                transform.localScale = EnabledScale;
                break;
            case SlotState.Enabled:
                Back.SetActiveRecursively(false);
                Icon.SetActiveRecursively(true);
                Icon_Gray.SetActiveRecursively(false);
                transform.localScale = EnabledScale;
                break;
            // Disabled and Die share the gray icon and DisabledScale, and differ only in the
            // rebirth icon handled below.
            case SlotState.Disabled:
            case SlotState.Die:
                Back.SetActiveRecursively(false);
                Icon.SetActiveRecursively(false);
                Icon_Gray.SetActiveRecursively(true);
                transform.localScale = DisabledScale;
                break;
        }

        // This runs for every non-AllSlot state, so a photo shown by ActivePhoto lasts only until
        // the next SetState.
        Live_Photo.active = false;

        // Icon_Rebirth is optional, and without it the method ends here.
        if (Icon_Rebirth == null)
        {
            return;
        }

        if (state == SlotState.Die)
        {
            Icon_Rebirth.SetActiveRecursively(true);
            Icon_Rebirth.animation.Play(AnimationPlayMode.Stop);
        }
        else
        {
            Icon_Rebirth.SetActiveRecursively(false);
        }

    }

    public void ActivePhoto()
    {
        Live_Photo.active = true;
    }

    public SlotState GetState()
    {
        return State;
    }
}
