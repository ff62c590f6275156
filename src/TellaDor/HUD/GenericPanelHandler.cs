/*
 * Base for dashboard panels that listen to a data bus and show values by fading images and texts
 * in and out. Initialization builds a needle helper, runs the base component setup, then calls the
 * overridable InitDict, SubscribeToBus and SetInitialValues in that order, and subclasses extend
 * those hooks. Light, ignition and engine messages update shared fields, and CheckState turns them
 * into one on/off value for the lights-background hook. The needle utilities forward to a single
 * NeedleHandler. Close, run on destroy, stops this component's coroutines, unsubscribes and drops
 * the sprite lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
	public class GenericPanelHandler : AbstractHComponent
	{
		#region Injection

		[Inject]
		protected IDataBusService databus = null;

		[Inject]
		protected IVehicleDatabaseService vehicledb = null;

		[Inject]
		protected IVehicleService vehicleService = null;

		[Inject]
		protected ICoroutineService coroutineService = null;

		#endregion

		/// <summary>
		/// Images grouped by bus key; ApplyOnPanel toggles every image under a message's key. Close
		/// sets this to null, and AddSprite then builds a new map.
		/// </summary>
		protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

		private NeedleHandler _needleHandler;
		private bool _isEngineRunning;
		private int _keyState;
		private bool _isAnyLight;
		private readonly float _nee;

		public override void ShowComponent(object screenData)
		{
		}

		/// <summary>
		/// The needle helper is created before base setup so that the hooks called afterward can
		/// already use the needle utilities. InitDict replaces the map, so sprites have to be added
		/// in or after it, not before.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_needleHandler = new NeedleHandler(5f, databus, coroutineService);

			base.InitializeComponent(screen, descriptor);

			InitDict();
			SubscribeToBus();
			SetInitialValues();
		}

		protected virtual void InitDict()
		{
			sprites = new Dictionary<DataBusKey, List<Image>>();
		}

		/// <summary>
		/// Creates the list for a key on first use; adding the same image twice stores it twice,
		/// and it is then toggled twice.
		/// </summary>
		protected void AddSprite(DataBusKey key, Image sprite)
		{
			if (sprites == null)
				sprites = new Dictionary<DataBusKey, List<Image>>();
			if (!sprites.ContainsKey(key))
				sprites.Add(key, new List<Image>());
			sprites[key].Add(sprite);
		}

		protected virtual void SubscribeToBus()
		{
			databus.SubscribeOnChangeValue(DataBusKey.BeamLights, OnValueLights);
			databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnValueLights);
			databus.SubscribeOnChangeValue(DataBusKey.PositionLights, OnValueLights);
			databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, OnValueLights);
			databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, OnValueLights);
			databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
			databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
		}

		protected virtual void UnsubscribeToBus()
		{
			databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, OnValueLights);
			databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnValueLights);
			databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, OnValueLights);
			databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, OnValueLights);
			databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, OnValueLights);
			databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
			databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
		}

		protected virtual void SetInitialValues()
		{
		}

		/// <summary>
		/// Returns the default when the bus holds no value for the key. The unboxing cast needs T
		/// to match the stored type exactly, as with the int default the air pressure handler
		/// passes for IgnitionKey.
		/// </summary>
		protected T GetValue<T>(DataBusKey id, T defaultValue)
		{
			if (!databus.TryRead(id, out var dataBusObject))
				return defaultValue;
			return (T) dataBusObject.Value;
		}

		/// <summary>
		/// Expects the message key to have an entry in sprites and a bool value: true makes each
		/// image opaque, false transparent.
		/// </summary>
		protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
		{
			foreach (var sprite in sprites[dataBusObject.Id])
				SetActive(sprite, (bool) dataBusObject.Value);
		}

		/// <summary>
		/// Only alpha changes, and RGB and the object's active state are kept, so at alpha 0 the
		/// image stays enabled but invisible.
		/// </summary>
		public void SetActive(Image sprite, bool set)
		{
			var tempColor = sprite.color;
			tempColor.a = set ? 1f : 0f;
			sprite.color = tempColor;
		}

		public void SetActive(Text text, bool set)
		{
			var tempColor = text.color;
			tempColor.a = set ? 1f : 0f;
			text.color = tempColor;
		}

		private void OnEngineRunning(DataBusObject dataBusObject)
		{
			_isEngineRunning = (bool) dataBusObject.Value;
			CheckState();
		}

		private void OnIgnitionKey(DataBusObject dataBusObject)
		{
			_keyState = (int) dataBusObject.Value;
			CheckState();
		}

		/// <summary>
		/// The message itself is ignored and all five light keys are reread, so one light turning
		/// off keeps the flag true while another is still on.
		/// </summary>
		private void OnValueLights(DataBusObject obj)
		{
			_isAnyLight = IsAnyLightOn();
			CheckState();
		}

		protected bool IsAnyLightOn()
		{
			return TryRead(DataBusKey.PositionLights) ||
			       TryRead(DataBusKey.BeamLights) ||
			       TryRead(DataBusKey.FullBeamLights) ||
			       TryRead(DataBusKey.FrontFogLights) ||
			       TryRead(DataBusKey.RearFogLights);
		}

		/// <summary>
		/// The background follows the lights when the engine runs, or when the key is 0 with the
		/// engine off; any other key with the engine off forces it off. For example, engine off,
		/// key 1 and lights on gives off.
		/// </summary>
		private void CheckState()
		{
			if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
				SetLightsBackground(_isAnyLight);
			else
				SetLightsBackground(false);
		}

		protected virtual void SetLightsBackground(bool isOn)
		{
		}

		/// <summary>
		/// Coroutines stop and bus handlers are removed first, so neither is left to use the sprite
		/// map once it is null.
		/// </summary>
		protected virtual void Close()
		{
			coroutineService.StopAllCoroutines(this);
			UnsubscribeToBus();
			foreach (var key in sprites.Keys.ToList())
			{
				sprites[key].Clear();
				sprites[key] = null;
			}
			sprites.Clear();
			sprites = null;
			_needleHandler.Close();
		}

		private void OnDestroy()
		{
			Close();
		}

        protected virtual void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
	        var value = (float) dataBusObject.Value;
	        var minValue = bar.MinValue;
	        var maxValue = bar.MaxValue;

	        // Segment i lights when value >= min + (max - min) / count * i, so segment 0 is lit
	        // from min upward. For example, with min 0, max 100 and four segments the thresholds
	        // are 0, 25, 50 and 75, and a value of 60 lights three.
	        for (var i = 0; i < bar.BarComponents.Length; i++)
		        SetActive(bar.BarComponents[i], value >= ((maxValue - minValue) / bar.BarComponents.Length * i) + minValue);
        }

		protected void SetImagesActive(Image[] images, bool state)
		{
			foreach (var image in images)
				SetActive(image, state);
		}

		protected void SetTextsActive(Text[] text, bool state)
		{
			foreach (var txt in text)
				SetActive(txt, state);
		}

		/// <summary>
		/// False both when the key was never written and when its value is false; a stored value
		/// must be a bool.
		/// </summary>
		protected bool TryRead(DataBusKey id)
		{
			return databus.TryRead(id, out var dataBusObject) && (bool) dataBusObject.Value;
		}

		#region Needle Utils

		/// <summary>
		/// Everything in this region forwards to the NeedleHandler built in InitializeComponent, so
		/// none of it can be used before that call.
		/// </summary>
		protected float NeedleVelocity
		{
			get => _needleHandler.NeedleVelocity;
			set => _needleHandler.NeedleVelocity = value;
		}

		protected virtual void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			_needleHandler.RegisterNeedle(needle, needleValue);
		}

		protected virtual void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			_needleHandler.RegisterNeedleInBounds(needle, needleValue);
		}

		protected float NeedleValueFor(DataBusKey id)
		{
			return _needleHandler.NeedleValueFor(id);
		}

		protected void SetRotation(Transform pivot, float rotation)
		{
			_needleHandler.SetRotation(pivot, rotation);
		}

		protected float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
		{
			return _needleHandler.CalculateRotation(needle, value);
		}

		protected float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
		{
			return _needleHandler.CalculateNeedleValue(needle, value);
		}

		protected float KeepAngleInBounds(float currentValue)
		{
			return _needleHandler.KeepAngleInBounds(currentValue);
		}

		protected System.Collections.IEnumerator SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			return _needleHandler.SmoothRotation(needle, needleValue);
		}

		#endregion
	}
}
