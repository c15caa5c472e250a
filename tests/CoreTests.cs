/*
 * CoreTestScreen registers with the EventManager singleton in Start, by object and method name, as
 * the lobby screens do; the first tests check that a dispatched event reaches it, that a duplicate
 * registration is refused and that a destroyed screen is dropped. The others check the
 * TimerManager countdowns and time strings and the A.SAEAStandardDataContainer value holder. The
 * constructor resets the engine, so each test starts with no objects or listeners.
 */
using System.Collections;
using UnityEngine;
using Xunit;

// A screen as the lobby screens are: it registers its handler in Start (MyFriendList, ShopItemList).
public class CoreTestScreen : MonoBehaviour
{
	public int calls;
	public object lastParam;

	private void Start()
	{
		// The handler is found by its name "OnSelectTab", so renaming the private method breaks
		// delivery with no compile error.
		SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_OPEN_FRIEND_TAB, gameObject, "OnSelectTab");
	}

	private void OnSelectTab(CustomEventObj evt)
	{
		calls++;
		lastParam = evt.arguments["param"];
	}
}

[Collection("Engine")]
public class CoreTests
{
	public CoreTests()
	{
		StandIn.Engine.Reset();
	}

	[Fact]
	public void EventReachesTheScreenThatRegisteredInStart()
	{
		CoreTestScreen screen = new GameObject("MyFriendList").AddComponent<CoreTestScreen>();
		// Start runs only on a frame, so without this step the screen would not yet be registered.
		StandIn.Engine.Step(0.1f);

		CustomEventObj evt = new CustomEventObj(CustomEventObj.UI_OPEN_FRIEND_TAB);
		evt.arguments.Add("param", 2);
		// dispatchEvent gives true when at least one listener received the event; the 2 set under
		// "param" must reach the handler unchanged.
		Assert.True(SingletonMono<EventManager>.Instance.dispatchEvent(evt));
		Assert.Equal(1, screen.calls);
		Assert.Equal(2, screen.lastParam);
	}

	[Fact]
	public void SameListenerIsRegisteredOnce()
	{
		GameObject go = new GameObject("Screen");
		Assert.True(SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, go, "UpdateUI"));
		// The same object, event and method a second time returns false and adds nothing.
		Assert.False(SingletonMono<EventManager>.Instance.addEventListener(CustomEventObj.UI_UPDATE, go, "UpdateUI"));
	}

	[Fact]
	public void DestroyedScreenIsDroppedFromDispatch()
	{
		CoreTestScreen screen = new GameObject("MyFriendList").AddComponent<CoreTestScreen>();
		StandIn.Engine.Step(0.1f);
		Object.Destroy(screen.gameObject);
		// The frame after Destroy removes the object, and dispatch then finds no live listener and
		// returns false.
		StandIn.Engine.Step(0.1f);

		Assert.False(SingletonMono<EventManager>.Instance.dispatchEvent(new CustomEventObj(CustomEventObj.UI_OPEN_FRIEND_TAB)));
	}

	[Fact]
	public void LifeTimerShowsTheTimeToTheNextLife()
	{
		// 1090 - 1000 = 90 seconds left, shown as 01:30 (one minute and 30 seconds).
		TimerManager.instance.SetupLifeChargeTimer(1000L, 1090L);
		int left = TimerManager.instance.UpdateLifeChargeTimer();

		Assert.Equal(90, left);
		Assert.Equal("01:30", TimerManager.GetTimeString(left));
	}

	[Fact]
	public void LifeTimerWithoutChargeTimeIsZero()
	{
		// A reply without "lifecharge" leaves it at 0: the lobby then shows the life count.
		TimerManager.instance.SetupLifeChargeTimer(1000L, 0L);

		Assert.Equal(0, TimerManager.instance.UpdateLifeChargeTimer());
	}

	[Fact]
	public void ChargeTimerCountsDownWithRealTime()
	{
		TimerManager.instance.survivorChargeData.Setup(1000L, 1600L);
		// Pulling the timestamp back 30 makes the timer count as if 30 s had passed: 1600 - 1000 =
		// 600, less 30, gives 570.
		TimerManager.instance.survivorChargeData.timeStamp -= 30f;

		Assert.Equal(570, TimerManager.instance.UpdateSurvivorChargeTimer());
	}

	[Fact]
	public void ExpBoostIsShownWhileTimeRemains()
	{
		// CheckRemainTime is expected false with 60 s between the two times and true when they are
		// equal.
		TimerManager.instance.expBoosterData.Setup(1000L, 1060L);
		Assert.False(TimerManager.instance.expBoosterData.CheckRemainTime());

		TimerManager.instance.expBoosterData.Setup(1000L, 1000L);
		Assert.True(TimerManager.instance.expBoosterData.CheckRemainTime());
	}

	[Fact]
	public void ShortTimeStringIsEmptyWhenNoTimeIsLeft()
	{
		Assert.Equal(string.Empty, TimerManager.GetShortKoreanTimeString(0));
		// 7200 s is exactly two hours, so the short string gives the hours alone.
		Assert.Equal("2시간", TimerManager.GetShortKoreanTimeString(7200));
	}

	[Fact]
	public void ValueContainerReturnsWhatWasSet()
	{
		// As SharedData and the screens hold their numbers: ints (also negative), longs, floats, bools.
		A.SAEAStandardDataContainer<int> stageIndex = new A.SAEAStandardDataContainer<int>(-1);
		Assert.Equal(-1, stageIndex.GetValue());
		Assert.True(stageIndex.SetValue(10105));
		Assert.Equal(10105, stageIndex.GetValue());

		A.SAEAStandardDataContainer<long> friendUsn = new A.SAEAStandardDataContainer<long>(-1);
		// The value is above the int range, so it also shows the long is held untruncated.
		friendUsn.SetValue(12345678901L);
		Assert.Equal(12345678901L, friendUsn.GetValue());

		A.SAEAStandardDataContainer<float> elapsedTime = new A.SAEAStandardDataContainer<float>(0f);
		elapsedTime.SetValue(12.5f);
		Assert.Equal(12.5f, elapsedTime.GetValue());

		A.SAEAStandardDataContainer<bool> autoPlay = new A.SAEAStandardDataContainer<bool>(false);
		autoPlay.SetValue(true);
		Assert.True(autoPlay.GetValue());
	}

	[Fact]
	public void ValueContainerReadsZeroBeforeAnySet()
	{
		// Built without a start value, the container reads as the type's default.
		Assert.Equal(0, new A.SAEAStandardDataContainer<int>().GetValue());
	}
}
