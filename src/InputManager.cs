using UnityEngine;

/// <summary>
/// Produces smoothed axis values in the range -1 to 1 from the player's bound keys, using
/// sensitivity, gravity and snap from GameSettings.
/// </summary>
public class InputManager : Singleton<InputManager>
{
    public float horizontal { get; private set; }
    public float vertical { get; private set; }

    private float _horizontal, _vertical;
    private bool pressingNegativeHorizontal, pressingPositiveHorizontal;
    private InputManagerKeyStates keyStatesHorizontal;
    private bool pressingNegativeVertical, pressingPositiveVertical;
    private InputManagerKeyStates keyStatesVertical;

    private void Update()
    {
        // Both axes share ProcessAxis, and each call republishes both public values. After the
        // horizontal call, vertical still holds last frame's value until the second call runs.
        ProcessAxis(KeyBindingType.Left, KeyBindingType.Right,
            ref _horizontal, ref pressingNegativeHorizontal, ref pressingPositiveHorizontal, ref keyStatesHorizontal);

        ProcessAxis(KeyBindingType.Backward, KeyBindingType.Forward,
            ref _vertical, ref pressingNegativeVertical, ref pressingPositiveVertical, ref keyStatesVertical);
    }

    /// <summary>
    /// keyStates remembers which key took control, so holding both keys follows the earlier key
    /// instead of cancelling out. Releasing that key hands control to the other.
    /// </summary>
    private void ProcessAxis(KeyBindingType negativeKeyBindingType, KeyBindingType positiveKeyBindingType, ref float current, ref bool isNegativeCurrentBeingPressed, ref bool isPositiveCurrentBeingPressed, ref InputManagerKeyStates keyStates)
    {
        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(negativeKeyBindingType)))
        {
            isNegativeCurrentBeingPressed = true;
            // If both keys go down from None in the same frame, the negative key is checked first
            // and wins.
            if (keyStates == InputManagerKeyStates.None)
                keyStates = InputManagerKeyStates.Negative;
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(positiveKeyBindingType)))
        {
            isPositiveCurrentBeingPressed = true;
            if (keyStates == InputManagerKeyStates.None)
                keyStates = InputManagerKeyStates.Positive;
        }

        // Otherwise if neither key is pressed, reset the key states.
        if (!isNegativeCurrentBeingPressed && !isPositiveCurrentBeingPressed)
            keyStates = InputManagerKeyStates.None;
        // If the left key was being pressed, and now only the right key is being pressed, set the key state to detected only the right key.
        else if (keyStates == InputManagerKeyStates.Negative && isPositiveCurrentBeingPressed && !isNegativeCurrentBeingPressed)
            keyStates = InputManagerKeyStates.Positive;
        // Otherwise if the right key was being pressed, and now only the left key is being pressed, set the key state to detected only the left key.
        else if (keyStates == InputManagerKeyStates.Positive && isNegativeCurrentBeingPressed && !isPositiveCurrentBeingPressed)
            keyStates = InputManagerKeyStates.Negative;

        // Left/backward
        if (isNegativeCurrentBeingPressed && keyStates != InputManagerKeyStates.Positive)
        {
            // With snap on, pressing the opposite direction zeroes the value at once instead of
            // ramping back through zero. For example, sensitivity 3 at 60 fps adds 0.05 per frame,
            // so going from 0 to 1 takes 20 frames.
            if (Singleton<GameSettings>.instance.PlayerMovementSnap && current > 0)
                current = 0;
            else
                current -= Singleton<GameSettings>.instance.PlayerMovementSensitivity * Time.deltaTime;
        }

        // Right/forward
        if (isPositiveCurrentBeingPressed && keyStates != InputManagerKeyStates.Negative)
        {
            if (Singleton<GameSettings>.instance.PlayerMovementSnap && current < 0)
                current = 0;
            else
                current += Singleton<GameSettings>.instance.PlayerMovementSensitivity * Time.deltaTime;
        }

        // If no keys are being pressed, move towards zero.
        if (!isNegativeCurrentBeingPressed && !isPositiveCurrentBeingPressed)
            current = Mathf.MoveTowards(current, 0, Singleton<GameSettings>.instance.PlayerMovementInputGravity * Time.deltaTime);

        // Make sure our value is never higher or lower then 1.
        current = Mathf.Clamp(current, -1, 1);

        // Update out final axis values.
        horizontal = _horizontal;
        vertical = _vertical;

        // Reset key being pressed values.
        isNegativeCurrentBeingPressed = false;
        // These flags are cleared every call, so they only reflect GetKey for the current frame.
        isPositiveCurrentBeingPressed = false;
    }
}
