/*
 * Static event hubs shared by the whole game; since static fields outlive scene loads, a listener
 * stays attached until removed, as HeaderCounter does in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Game-wide events: senders Invoke them, screens and dialogs add and remove their listeners.
/// </summary>
public static class GameEvents
{
	/// <summary>
	/// GameBaseMode invokes this when the chosen option number equals the level's Answer.
	/// </summary>
	public static UnityEvent GameWinEvent = new UnityEvent();
	/// <summary>
	/// GameBaseMode invokes this once its picture is placed; the controller answers with StartGame.
	/// </summary>
	public static UnityEvent GameStartEvent = new UnityEvent();
	public static UnityEvent GameFailEvent = new UnityEvent();
	public static UnityEvent GamePauseEvent = new UnityEvent();
	public static UnityEvent GameResumeEvent = new UnityEvent();
	public static UnityEvent ClickWrongEvent = new UnityEvent();
	public static UnityIntEvent ClickMatchedEvent = new UnityIntEvent();
	public static UnityEvent<AnswerPosition> ClickMatchedPositionEvent = new UnityEvent<AnswerPosition>();
	/// <summary>
	/// HeaderCounter ignores the int and rereads the wallet, so any value refreshes the counter.
	/// </summary>
	public static UnityIntEvent EnergyChangeEvent = new UnityIntEvent();
	public static UnityIntEvent EnergyCountDownChangeEvent = new UnityIntEvent();
	public static UnityIntEvent CoinChangeEvent = new UnityIntEvent();
	/// <summary>
	/// Carries the seconds left, clamped at 0, each second and after a wrong option's penalty.
	/// </summary>
	public static UnityIntEvent GameCountDownEvent = new UnityIntEvent();
	public static UnityEvent<float> GameAddTimeEvent = new UnityEvent<float>();
	public static UnityBoolEvent ReliveTimerDialogResume = new UnityBoolEvent();
	public static UnityEvent<Vector2> ImagePivotEvent = new UnityEvent<Vector2>();
	public static UnityEvent<float> ImageScaleEvent = new UnityEvent<float>();
	public static UnityEvent<Vector2> ImageAnchorEvent = new UnityEvent<Vector2>();
	public static UnityEvent GameAnswerRightEvent = new UnityEvent();
	public static UnityEvent<Vector2, int, LevelInfo> GameAnswerRightEffectEvent = new UnityEvent<Vector2, int, LevelInfo>();
}
