/*
 * Counts down the exercise's remaining time on four digit text fields, refreshing once per
 * real-time second. InitializeComponent starts the countdown coroutine when the time manager is
 * injected. For a finite exercise it also stops the coroutine on completion. HideComponent stops
 * it only for a finite exercise, and OnDestroy removes the completion handler.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_IG_Timer : AbstractHComponent
    {
        [Inject]
        private IContextService _contextService;

        protected HDES_IG_Timer TimerDescriptor;
        [Inject]
        protected SMKTimeManager SmkTimeManager;
        protected float ExerciseTime;

        private WaitForSecondsRealtime _waitForSecRT;

        public override void ShowComponent(object screenData = null)
        {
        }
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _waitForSecRT = new WaitForSecondsRealtime(1f);
            base.InitializeComponent(screen, descriptor);

            ExerciseTime = float.Parse(_contextService.OriginalExerciseParameters["SESSION_TIME"]);
            ParseDescriptor(descriptor);

            if(ObjectUtil.IsNotNull(SmkTimeManager))
            {
                if (SmkTimeManager.IsInfinite)
                {
                    StartCoroutine(UpdateShowTime());
                    return;
                }
                else
                {
                    SmkTimeManager.OnExerciseCompleted += OnExerciseCompleted;
                    StartCoroutine(UpdateShowTime());
                }
            }
            
        }

        public override void HideComponent()
        {
            base.HideComponent();
            if (!SmkTimeManager.IsInfinite)
            {
                StopAllCoroutines();
            }
        }

        private void OnExerciseCompleted()
        {
            StopAllCoroutines();
        }

        private IEnumerator UpdateShowTime()
        {
            // With exactly zero remaining nothing is shown; otherwise the loop shows the value
            // clamped at zero and exits once the remaining time turns negative.
            if(SmkTimeManager.GetRemainingTime() != 0)
            {
                do
                {
                    SetShowTime(SmkTimeManager.GetRemainingTime() < 0f ? 0f : SmkTimeManager.GetRemainingTime());
                    yield return _waitForSecRT;
                }
                while (SmkTimeManager.GetRemainingTime() >= 0);
            }
        }

        protected virtual void SetShowTime(float showTime)
        {
            if (showTime < 0)
            {
                showTime = 0;
            }
            string tm;
            string um;
            string ts;
            string us = string.Empty;
            TimeUtils.GetSpritesNameForTime(showTime, out tm, out um, out ts, out us);
            TimerDescriptor.tenMinute.text = tm;
            TimerDescriptor.unitMinute.text = um;
            TimerDescriptor.tenSecond.text = ts;
            TimerDescriptor.unitSecond.text = us;
        }

        private void OnDestroy()
        {
            if(ObjectUtil.IsNotNull(SmkTimeManager))
            {
                SmkTimeManager.OnExerciseCompleted -= OnExerciseCompleted;
            }
            
        }

        protected virtual void ParseDescriptor(IHComponentDescriptor descriptor)
        {
            TimerDescriptor = (HDES_IG_Timer)descriptor;
        }
    }
}
