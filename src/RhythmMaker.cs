/*
 * Fires sounds at fixed fractions of a repeating cycle, timed on the audio DSP clock.
 * RegisterSound turns each sound into a per-cycle trigger placed early enough to cover its lead-in
 * and scheduling prep, plus a warm-up trigger for the first cycle. StartRhythm delays the start by
 * the largest warm-up needed. UpdateRhythm, polled by the caller, advances the cycle count and
 * fires each trigger crossed since the last poll. StopRhythm sets an end position after which
 * triggers stop.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using log4net;

public class RhythmMaker {
	private static ILog logger = LogManager.GetLogger(typeof(RhythmMaker));

	public State CurrentState = State.Stopped;
	public double TimePerCycle { get; protected set; }
	/// <summary>
	/// Position within the current cycle in [0,1); fullValue is whole cycles plus that fraction
	/// since startTime.
	/// </summary>
	public double Value { get { return fullValue - Math.Floor(fullValue); } }

	protected double fullValue;
	protected SchedulingType schedulingType;
	protected double startTime;
	protected List<RhythmEventContainer> rhythmEvents;
	protected List<WarmUpEventContainer> warmUpEvents;
	protected double warmUpTime;
	protected double finalFullValue;

	public RhythmMaker(double timePerCycle, SchedulingType type)
	{
		TimePerCycle = timePerCycle;
		schedulingType = type;
		rhythmEvents = new List<RhythmEventContainer>();
		warmUpEvents = new List<WarmUpEventContainer>();
	}

	public virtual void RegisterSound(double value, Sound sound)
	{
		double schedulingPrep = schedulingType == SchedulingType.None  ? 0.0 : sound.SchedulingPrepTime;
		// How much earlier than its beat the sound must be triggered. For example, TimePerCycle 2,
		// value 0.25, lead-in 0.5 and prep 1.0 gives 0.5+1.0-0.5 = 1.0 s. warmUpTime keeps the
		// largest such value.
		double soundWarmUp = sound.LeadInTime + schedulingPrep - ValueToTime(value);
		if (soundWarmUp > warmUpTime) {
			warmUpTime = soundWarmUp;
		}

		// Trigger position, earlier than the beat by lead-in plus prep. With the numbers above it
		// is 0.25-0.25-0.5 = -0.5, which wraps to 0.5 with aheadByValue 1, meaning it fires one
		// cycle before its beat.
		double corrValue = value - TimeToValue(sound.LeadInTime) - TimeToValue(schedulingPrep);
		int aheadByValue = 0;
		while (corrValue < 0) {
			corrValue += 1.0;
			aheadByValue += 1;
		}

		// Time from the start of the triggering cycle to the beat: here ValueToTime(1.25) = 2.5 s,
		// so the sound starts 2.0 s after that cycle began.
		double beatStartOffset = ValueToTime(aheadByValue + value);
		double soundBeatStartOffset = beatStartOffset - sound.LeadInTime;

		AddRhythmEvent(corrValue, (
			(double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime) => {
				if ((CurrentState == State.Stopped || CurrentState == State.Stopping) && beatStartDSPTime + beatStartOffset > ValueToTime(finalFullValue) + startTime) {
					return;
				}

				double soundStart = beatStartDSPTime + soundBeatStartOffset;
				switch (schedulingType) {
				case SchedulingType.UnityScheduled:
					ScheduleSound(soundStart, sound);
					break;

				case SchedulingType.Delayed:
					PlaySoundDelayed(sound, soundStart - currentDSPTime);
					break;

				case SchedulingType.None:
					PlaySoundImmediate(sound);
					break;
				}
			}
		));

		AddWarmUpEvent(value, (
			(startDSPTime, currentDSPTime) => {
				// A trigger that wraps into the previous cycle cannot cover the very first beat,
				// so the warm-up schedules that beat against startTime instead.
				if (aheadByValue <= 0) {
					return;
				}

				double soundStart = startDSPTime + ValueToTime(value) - sound.LeadInTime;
				switch (schedulingType) {
				case SchedulingType.UnityScheduled:
					ScheduleSound(soundStart, sound);
					break;

				case SchedulingType.Delayed:
					PlaySoundDelayed(sound, soundStart - currentDSPTime);
					break;

				case SchedulingType.None:
					PlaySoundImmediate(sound);
					break;
				}
			}
		));
	}

	public virtual void ScheduleSound(double time, Sound sound)
	{
		if (sound != null) { sound.Source.PlayScheduled(time); }
	}

	public virtual void PlaySoundDelayed(Sound sound, double delay)
	{
		if (sound != null) { sound.Source.PlayDelayed((float)delay); }
	}

	public virtual void PlaySoundImmediate(Sound sound)
	{
		if (sound != null) { sound.Source.Play(); }
	}

	public virtual double StartRhythm()
	{
		CurrentState = State.Normal;
		fullValue = 0.0;
		// The start delay never exceeds one cycle length.
		warmUpTime = Math.Min(warmUpTime, TimePerCycle);
		double currentTime = AudioSettings.dspTime;
		startTime = currentTime + warmUpTime;

		warmUpEvents.Sort((x, y) => x.Sort.CompareTo(y.Sort));
		foreach (WarmUpEventContainer warmUpEvent in warmUpEvents) {
			warmUpEvent.Event.Invoke(startTime, currentTime);
		}

		return startTime;
	}

	public virtual void StopRhythm(double finalValue)
	{
		CurrentState = State.Stopping;

		// The end falls at finalValue within the current cycle, or in the next cycle if that point
		// is already past. For example, fullValue 3.7 with finalValue 0.5 gives 3.5, which is
		// bumped to 4.5.
		finalFullValue = Math.Floor(fullValue) + finalValue;
		if (finalFullValue <= fullValue) { finalFullValue += 1; }
	}

	public virtual void UpdateRhythm()
	{
		double currentTime = AudioSettings.dspTime;
		if (currentTime < startTime) {
			return;
		}

		if (CurrentState == State.Stopped) {
			return;
		}

		double prevFullValue = fullValue;
		fullValue = (currentTime - startTime) / TimePerCycle;
		if (CurrentState == State.Stopping && fullValue > finalFullValue) {
			CurrentState = State.Stopped;
		}

		foreach (RhythmEventContainer rhythmEvent in rhythmEvents) {
			double eventFullValue;
			// Maps the trigger's in-cycle position to its first occurrence at or after the
			// previous position. For example, previous 2.8 and trigger 0.3 gives 3.3, which fires
			// only once fullValue reaches it.
			if (rhythmEvent.Value >= prevFullValue - Math.Floor(prevFullValue)) {
				eventFullValue = Math.Floor(prevFullValue) + rhythmEvent.Value;
			} else {
				eventFullValue = Math.Floor(prevFullValue) + 1 + rhythmEvent.Value;
			}

			if (eventFullValue > fullValue) {
				continue;
			}

			if (CurrentState == State.Stopped && eventFullValue > finalFullValue) {
				continue;
			}

			// The zero case lets a trigger at position 0 fire on the first poll, when both values
			// are still 0.
			if (eventFullValue > prevFullValue || (prevFullValue == 0 && eventFullValue == 0)) {
				// DSP time at which the current cycle began, moved back one cycle for a trigger
				// that was crossed in the previous cycle.
				double beatStart = currentTime - ValueToTime(Value);
				if (rhythmEvent.Value > Value) {
					beatStart -= ValueToTime(1.0);
				}
				rhythmEvent.Event.Invoke(rhythmEvent.Value, Value, beatStart, currentTime);
			}
		}
	}

	public virtual void AddRhythmEvent(double value, RhythmEvent rhythmEvent)
	{
		// Positions outside [0,1) are logged and dropped, and the list stays sorted by position.
		if (value >= 1.0 || value < 0) {
			logger.ErrorFormat("value must be between 0 (inclusive) and 1 (exclusive)! Value: {0}", value);
			return;
		}

		rhythmEvents.Add(new RhythmEventContainer
			{
				Value = value,
				Event = rhythmEvent,
			}
		);
		rhythmEvents.Sort((x, y) => x.Value.CompareTo(y.Value));
	}

	public virtual void AddWarmUpEvent(double sort, WarmUpEvent warmUpEvent)
	{
		warmUpEvents.Add(new WarmUpEventContainer
			{
				Sort = sort,
				Event = warmUpEvent,
			}
		);
	}

	public double TimeToValue(double time)
	{
		return time / TimePerCycle;
	}

	public double ValueToTime(double value)
	{
		return value * TimePerCycle;
	}

	public class RhythmEventContainer {
		public double Value;
		public RhythmEvent Event;
	}

	public class WarmUpEventContainer {
		public double Sort;
		public WarmUpEvent Event;
	}

	public class Sound {
		public double SchedulingPrepTime = 1.0;
		public double LeadInTime;
		public AudioSource Source;
	}

	public enum State {
		Normal, Stopping, Stopped
	}

	public enum SchedulingType {
		UnityScheduled, Delayed, None
	}

	public delegate void RhythmEvent(double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime);
	public delegate void WarmUpEvent(double startDSPTime, double currentDSPTime);
}
