// Stand-in for akbiggs' UnityTimer (vendored by the game as namespace AK, not available here): timers that run on engine time through a hidden manager object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AK
{
	public class Timer
	{
		public float duration { get; private set; }

		public bool isLooped { get; set; }

		public bool isCompleted { get; private set; }

		public bool usesRealTime { get; private set; }

		public bool isPaused { get { return _timeElapsedBeforePause.HasValue; } }

		public bool isCancelled { get { return _timeElapsedBeforeCancel.HasValue; } }

		public bool isDone { get { return isCompleted || isCancelled || isOwnerDestroyed; } }

		// Runs onComplete after duration seconds (again and again when looped); onUpdate gets the seconds elapsed, every frame.
		// The timer stops when autoDestroyOwner is destroyed.
		public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool loop = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
		{
			if (_manager == null)
			{
				GameObject managerObject = new GameObject("TimerManager");
				Object.DontDestroyOnLoad(managerObject);
				_manager = managerObject.AddComponent<TimerManager>();
			}

			Timer timer = new Timer(duration, onComplete, onUpdate, loop, useRealTime, autoDestroyOwner);
			_manager.RegisterTimer(timer);
			return timer;
		}

		public static void Cancel(Timer timer)
		{
			if (timer != null) timer.Cancel();
		}

		public static void Pause(Timer timer)
		{
			if (timer != null) timer.Pause();
		}

		public static void Resume(Timer timer)
		{
			if (timer != null) timer.Resume();
		}

		public void Cancel()
		{
			if (isDone) return;
			_timeElapsedBeforeCancel = GetTimeElapsed();
			_timeElapsedBeforePause = null;
		}

		public void Pause()
		{
			if (isPaused || isDone) return;
			_timeElapsedBeforePause = GetTimeElapsed();
		}

		public void Resume()
		{
			if (!isPaused || isDone) return;
			_timeElapsedBeforePause = null;
		}

		public float GetTimeElapsed()
		{
			if (isCompleted || GetWorldTime() >= GetFireTime()) return duration;
			return _timeElapsedBeforeCancel ?? _timeElapsedBeforePause ?? GetWorldTime() - _startTime;
		}

		public float GetTimeRemaining()
		{
			return duration - GetTimeElapsed();
		}

		readonly Action _onComplete;
		readonly Action<float> _onUpdate;
		float _startTime;
		float _lastUpdateTime;
		float? _timeElapsedBeforeCancel;
		float? _timeElapsedBeforePause;

		readonly MonoBehaviour _autoDestroyOwner;
		readonly bool _hasAutoDestroyOwner;

		static TimerManager _manager;

		bool isOwnerDestroyed { get { return _hasAutoDestroyOwner && _autoDestroyOwner == null; } }

		Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime, MonoBehaviour autoDestroyOwner)
		{
			this.duration = duration;
			_onComplete = onComplete;
			_onUpdate = onUpdate;
			this.isLooped = isLooped;
			this.usesRealTime = usesRealTime;
			_autoDestroyOwner = autoDestroyOwner;
			_hasAutoDestroyOwner = autoDestroyOwner != null;
			_startTime = GetWorldTime();
			_lastUpdateTime = _startTime;
		}

		float GetWorldTime()
		{
			return usesRealTime ? Time.realtimeSinceStartup : Time.time;
		}

		float GetFireTime()
		{
			return _startTime + duration;
		}

		float GetTimeDelta()
		{
			return GetWorldTime() - _lastUpdateTime;
		}

		void Update()
		{
			if (isDone) return;

			if (isPaused)
			{
				// A paused timer's start moves on with the clock, so that it resumes where it stopped.
				_startTime += GetTimeDelta();
				_lastUpdateTime = GetWorldTime();
				return;
			}

			_lastUpdateTime = GetWorldTime();

			if (_onUpdate != null) _onUpdate(GetTimeElapsed());

			if (GetWorldTime() >= GetFireTime())
			{
				// The state moves on first, so that a failing callback does not fire again every frame.
				if (isLooped) _startTime = GetWorldTime();
				else isCompleted = true;

				if (_onComplete != null) _onComplete();
			}
		}

		// The hidden object that updates every registered timer each frame ("TimerManager", kept across scene loads).
		private class TimerManager : MonoBehaviour
		{
			List<Timer> _timers = new List<Timer>();
			readonly List<Timer> _timersToAdd = new List<Timer>();

			public void RegisterTimer(Timer timer)
			{
				_timersToAdd.Add(timer);
			}

			void Update()
			{
				if (_timersToAdd.Count > 0)
				{
					_timers.AddRange(_timersToAdd);
					_timersToAdd.Clear();
				}

				foreach (Timer timer in _timers)
				{
					try
					{
						timer.Update();
					}
					catch (Exception e)
					{
						Debug.LogError(e.ToString());
					}
				}

				_timers.RemoveAll(t => t.isDone);
			}
		}
	}
}
