/*
 * Copies EasyJoystick events into the static vectors joystickValue_L and joystickValue_R, so any
 * script can read stick input without a reference. Subscribes on enable and unsubscribes on
 * disable and destroy, so a destroyed instance leaves no handler behind. Events from sticks with
 * other names are ignored.
 */
using UnityEngine;
			
			public class Joystick : MonoBehaviour {
			
				/// <summary>
				/// Each value holds the last axis reported for its stick until the next event.
				/// </summary>
				public static Vector2 joystickValue_L = Vector2.zero;
				public static Vector2 joystickValue_R = Vector2.zero;
			
				void OnEnable() {
					EasyJoystick.On_JoystickMove += OnJoystickMove;
					EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveEnd;
					EasyButton.On_ButtonUp += OnButtonUp;
				}
			
				void OnDisable() {
					EasyJoystick.On_JoystickMove -= OnJoystickMove;
					EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
					EasyButton.On_ButtonUp -= OnButtonUp;
				}
			
				void OnDestroy() {
					EasyJoystick.On_JoystickMove -= OnJoystickMove;
					EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
					EasyButton.On_ButtonUp -= OnButtonUp;
				}
			
				void OnButtonUp (string buttonName)
				{
				}
			
				void OnJoystickMoveEnd(MovingJoystick move)
				{
					// Stores the axis reported at move end rather than forcing zero.
					if (move.joystickName == "EasyJoystick_L") {
						joystickValue_L = move.joystickAxis;
						
					} else if (move.joystickName == "EasyJoystick_R") {
						joystickValue_R = move.joystickAxis;
					}
				}
	
				void OnJoystickMove(MovingJoystick move)
				{
					if (move.joystickName == "EasyJoystick_L") {
						joystickValue_L = move.joystickAxis;
						
					} else if (move.joystickName == "EasyJoystick_R") {
						joystickValue_R = move.joystickAxis;
					}
				}
			}
