/*
 * Tests HUD panel handlers against a simulated engine. Each test builds a panel GameObject that
 * carries a handler and its descriptor component, and wires freshly made child UI elements into
 * the descriptor. It then parents the panel under a HUDScreen and injects that screen through the
 * simulation container. Values reach the panels through data-bus writes, the main simulated
 * vehicle or resolved services. Frames advances time so that animated needles, fades and timers
 * settle before the assertions. xUnit creates a new class instance for each test, so every test
 * starts from its own _sim.
 */
using System;
using System.Linq;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using VehicleDynamics;
using Xunit;

namespace TellaDor.Tests
{
    public class HudTests
    {
        private readonly Simulation _sim = new Simulation();

        /// <summary>
        /// Creates a child carrying a RectTransform plus T and parents it under the given object.
        /// The name defaults to the type name, so Child&lt;Image&gt;(panel) yields a child called
        /// "Image".
        /// </summary>
        private static T Child<T>(GameObject parent, string name = null) where T : Component
        {
            var child = new GameObject(name ?? typeof(T).Name, typeof(RectTransform), typeof(T));
            child.transform.SetParent(parent.transform);
            return child.GetComponent<T>();
        }

        /// <summary>
        /// The needle range is 0..100 mapped onto 0..-180 degrees. The dashboard test expects a
        /// value of 50 to land at -90.
        /// </summary>
        private static AbstractHComponentDescriptor.Needle Needle(GameObject parent) => new AbstractHComponentDescriptor.Needle
        {
            Pivot = Child<RectTransform>(parent, "Pivot"), MinValue = 0, MaxValue = 100, MinAngle = 0, MaxAngle = -180
        };

        /// <summary>
        /// Unity reports localEulerAngles.z in 0..360, so values above 180 are shifted down to
        /// compare with negative needle angles. For example, 270 becomes -90.
        /// </summary>
        private static float Angle(AbstractHComponentDescriptor.Needle needle)
        {
            var z = needle.Pivot.localEulerAngles.z;
            return z > 180 ? z - 360 : z;
        }

        /// <summary>
        /// Takes Types rather than generics because one handler type is looked up by name at run
        /// time.
        /// </summary>
        private GameObject Panel(Type component, Type descriptor)
        {
            return new GameObject(component.Name, typeof(RectTransform), component, descriptor);
        }

        /// <summary>
        /// The parkingSensor flag goes to the vehicle constructor. Later panels see this vehicle
        /// through VehicleService as the main vehicle.
        /// </summary>
        private SimulatedVehicle Vehicle(bool parkingSensor = true)
        {
            var vehicle = new SimulatedVehicle(new GameObject("Truck"), parkingSensor);
            _sim.Resolve<VehicleService>().SetMainVehicle(vehicle);
            return vehicle;
        }

        /// <summary>
        /// The panel is parented under the HUDScreen before the screen is injected. Tests assert
        /// panel reactions straight after this call without running a frame.
        /// </summary>
        private void Show(GameObject panel)
        {
            var hud = new GameObject("HUD", typeof(HUDScreen));
            panel.transform.SetParent(hud.transform);
            _sim.Container.Inject(hud.GetComponent<HUDScreen>());
        }

        private void Write(DataBusKey key, object value) => _sim.Resolve<IDataBusService>().Write(key, value);

        /// <summary>
        /// Each iteration runs one simulation frame. Tests use counts large enough for smoothed
        /// values to reach their targets.
        /// </summary>
        private void Frames(int count)
        {
            for (var i = 0; i < count; i++)
                _sim.Frame();
        }

        /// <summary>
        /// A minimal GenericPanelHandler subclass that exercises each overridable hook.
        /// SetLightsBackground records its argument in Lit, so the test can observe the backlight
        /// decision.
        /// </summary>
        private class DashboardPanel : GenericPanelHandler
        {
            public bool Lit;
            public Image FogLamp;
            public AbstractHComponentDescriptor.Needle Speed;
            public AbstractHComponentDescriptor.Bar Lift;

            protected override void InitDict()
            {
                // Each override calls its base first, so the base registrations and subscriptions
                // stay in place alongside the test ones.
                base.InitDict();
                AddSprite(DataBusKey.RearFogLights, FogLamp);
            }

            protected override void SubscribeToBus()
            {
                base.SubscribeToBus();
                databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
                databus.SubscribeOnChangeValue(DataBusKey.Lift, value => DrawBar(value, Lift));
            }

            /// <summary>
            /// The needle is registered with a delegate, so the velocity is read again whenever the
            /// needle is driven.
            /// </summary>
            protected override void SetInitialValues() => RegisterNeedle(Speed, () => NeedleValueFor(DataBusKey.Velocity));

            protected override void SetLightsBackground(bool isOn) => Lit = isOn;
        }

        [Fact]
        public void DashboardPanelBase()
        {
            var panel = new GameObject("Dashboard", typeof(DashboardPanel)).GetComponent<DashboardPanel>();
            panel.FogLamp = Child<Image>(panel.gameObject);
            panel.Speed = Needle(panel.gameObject);
            // A five-segment bar over 0..1. A lift of 0.7 is expected to light the first four
            // segments and leave the fifth transparent.
            panel.Lift = new AbstractHComponentDescriptor.Bar { MinValue = 0, MaxValue = 1, BarComponents = Enumerable.Range(0, 5).Select(_ => Child<Image>(panel.gameObject)).ToArray() };
            Show(panel.gameObject);

            // The backlight follows the position lights but also depends on the ignition and
            // engine state. It is on with the lights alone, off once IgnitionKey is 1, on again
            // when the engine runs, and off when the lights go off.
            Write(DataBusKey.PositionLights, true);
            Assert.True(panel.Lit);
            Write(DataBusKey.IgnitionKey, 1);
            Assert.False(panel.Lit);
            Write(DataBusKey.EngineRunning, true);
            Assert.True(panel.Lit);
            Write(DataBusKey.PositionLights, false);
            Assert.False(panel.Lit);

            Write(DataBusKey.RearFogLights, true);
            Assert.Equal(1f, panel.FogLamp.color.a);
            Write(DataBusKey.RearFogLights, false);
            Assert.Equal(0f, panel.FogLamp.color.a);

            Write(DataBusKey.Velocity, 50f);
            Write(DataBusKey.Lift, 0.7f);
            // Velocity and lift are written first, and the frames then let the needle reach its
            // target. The comparison uses zero decimal places.
            Frames(100);
            Assert.Equal(-90f, Angle(panel.Speed), 0);
            Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0f }, panel.Lift.BarComponents.Select(i => i.color.a));
        }

        [Fact]
        public void AirPressureGauge()
        {
            // The handler type is fetched by its full name from the descriptor's assembly, not
            // referenced directly.
            var panel = Panel(typeof(HDES_TP_AirPressure).Assembly.GetType("TellaDor.HUD.HCOM_AirPressureHandler"), typeof(HDES_TP_AirPressure));
            var gauge = panel.GetComponent<HDES_TP_AirPressure>();
            gauge.AirPressureMainNeedle = Needle(panel);
            gauge.AirPressureSecondaryNeedle = Needle(panel);
            gauge.MainNeedleOffset = 10;
            gauge.MainPressureTelltale = Child<Image>(panel);
            gauge.SecondaryPressureTelltale = Child<Image>(panel);
            Show(panel);
            // The main-pressure telltale starts transparent before any bus value arrives.
            Assert.Equal(0f, gauge.MainPressureTelltale.color.a);

            Write(DataBusKey.BrakePressure, 50f);
            Frames(150);
            // With no ignition value written yet, a pressure of 50 leaves the main needle at 0.
            Assert.Equal(0f, Angle(gauge.AirPressureMainNeedle), 1);

            // After ignition position 0 the main telltale lights at once. The main needle then
            // settles at -108, which is (50 + offset 10) / 100 × -180. The secondary telltale
            // stays off.
            Write(DataBusKey.IgnitionKey, 0);
            Assert.Equal(1f, gauge.MainPressureTelltale.color.a);
            Frames(150);
            Assert.Equal(0f, gauge.SecondaryPressureTelltale.color.a);
            Assert.Equal(-108f, Angle(gauge.AirPressureMainNeedle), 0);

            // For 80 bar the main needle reads (80 + 10) × -1.8 = -162. The secondary needle
            // carries no offset, so it reads 80 × -1.8 = -144.
            Write(DataBusKey.IgnitionKey, 1);
            Assert.Equal(1f, gauge.SecondaryPressureTelltale.color.a);
            Write(DataBusKey.EngineRunning, true);
            Write(DataBusKey.BrakePressure, 80f);
            Frames(150);
            Assert.Equal(-162f, Angle(gauge.AirPressureMainNeedle), 0);
            Assert.Equal(-144f, Angle(gauge.AirPressureSecondaryNeedle), 0);
        }

        [Fact]
        public void InfractionMessages()
        {
            var panel = Panel(typeof(HCOM_IG_MessagePanel), typeof(HDES_IG_MessagePanel));
            var layout = Child<RectTransform>(panel, "Layout");
            // The prefab has a CanvasGroup, whose alpha the test reads to follow each message's
            // fade.
            var prefab = new GameObject("Message", typeof(CanvasGroup), typeof(HDES_IG_MessagePanelPrefab));
            prefab.GetComponent<HDES_IG_MessagePanelPrefab>().message = Child<Text>(prefab);
            prefab.GetComponent<HDES_IG_MessagePanelPrefab>().icon = Child<Image>(prefab);
            var descriptor = panel.GetComponent<HDES_IG_MessagePanel>();
            descriptor.verticalLayout = layout;
            descriptor.messagePanelPrefab = prefab;
            Show(panel);
            var infractions = _sim.Resolve<IInfractionService>();

            // Three infractions are committed, but only two messages are expected. The
            // Category.Other one adds none, and the newest message sits at child index 0.
            infractions.CommitInfraction(new InfractionEventData(InfractionId.SpeedLimit, Category.Security));
            infractions.CommitInfraction(new InfractionEventData(InfractionId.Stalled, Category.Other));
            infractions.CommitInfraction(new InfractionEventData(InfractionId.Collision, Category.Efficiency));
            var newest = layout.GetChild(0).GetComponent<HDES_IG_MessagePanelPrefab>();
            Assert.Equal("Colisión", newest.message.text);
            // Colors are compared one channel at a time against the category constants.
            Assert.Equal(HUDDefaultConstants.EfficiencyColor.r, newest.icon.color.r);
            Assert.Equal("Exceso de velocidad", layout.GetChild(1).GetComponent<HDES_IG_MessagePanelPrefab>().message.text);
            Assert.Equal(HUDDefaultConstants.SecurityColor.g, layout.GetChild(1).GetComponent<HDES_IG_MessagePanelPrefab>().icon.color.g);
            Assert.Equal(2, layout.childCount);

            // After five more security infractions the test expects exactly five active message
            // children.
            for (var i = 0; i < 5; i++)
                infractions.CommitInfraction(new InfractionEventData(InfractionId.SecurityBelt, Category.Security));
            Assert.Equal(5, layout.Cast<Transform>().Count(t => t.gameObject.activeSelf));

            // After 145 frames the newest message is still fully opaque. Sixty frames later every
            // message object has been removed.
            Frames(145);
            Assert.Equal(1f, newest.GetComponent<CanvasGroup>().alpha);
            Frames(60);
            Assert.Equal(0, layout.childCount);

            // Disabling and re-enabling the panel must keep it listening. Stalled now appears
            // because it is committed with Category.Security.
            panel.SetActive(false);
            panel.SetActive(true);
            infractions.CommitInfraction(new InfractionEventData(InfractionId.Stalled, Category.Security));
            Assert.Equal(1, layout.childCount);
        }

        [Fact]
        public void ParkingSensor()
        {
            var vehicle = Vehicle();
            var panel = Panel(typeof(HCOM_IG_ParkingSensorPanel), typeof(HDES_IG_ParkingSensorPanel));
            var sensor = panel.GetComponent<HDES_IG_ParkingSensorPanel>();
            sensor.LeftSensorImage = Child<Image>(panel);
            sensor.RightSensorImage = Child<Image>(panel);
            sensor.UnitDistanceImage = Child<Image>(panel);
            sensor.DecimalDistanceImage = Child<Image>(panel);
            // Child<Animation> already adds a RectTransform, which the descriptor fields take.
            sensor.ParkingSensorHeader = Child<Animation>(panel).GetComponent<RectTransform>();
            sensor.ParkingSensorBody = Child<Animation>(panel).GetComponent<RectTransform>();
            Show(panel);
            Frames(1);

            // A comparer of -1 is expected to light the left icon and leave the right one off. A
            // distance of 12.37 shows digit 2 in the units image and 3 in the decimal image, and
            // the tens digit is not shown.
            vehicle.Perception.IsEntityInParkingSensor = true;
            vehicle.Perception.ParkingSensorDistanceComparer = -1;
            vehicle.Perception.DistanceDetectedInParkingSensor = 12.37f;
            vehicle.Perception.ActivateParkingSensor(true);
            Frames(2);
            Assert.Equal(new[] { "IG_IconParkingSensorOn", "IG_IconParkingSensorOff", "TP_2", "TP_3" },
                new[] { sensor.LeftSensorImage, sensor.RightSensorImage, sensor.UnitDistanceImage, sensor.DecimalDistanceImage }.Select(i => i.sprite.name));
            var header = sensor.ParkingSensorHeader.GetComponent<Animation>();
            // Activation plays the header slide forward at speed 1. Deactivation later sets the
            // speed to -1 to reverse it.
            Assert.Equal(1f, header["sliding_parkingSensor"].speed);

            // With no entity detected, the units image switches to the dash sprite while the
            // sensor stays active.
            vehicle.Perception.IsEntityInParkingSensor = false;
            Frames(1);
            Assert.Equal("IG_-", sensor.UnitDistanceImage.sprite.name);
            vehicle.Perception.ActivateParkingSensor(false);
            Frames(1);
            Assert.Equal(-1f, header["sliding_parkingSensor"].speed);
            panel.SetActive(false);
            panel.SetActive(true);
            vehicle.Perception.ActivateParkingSensor(true);
            Frames(1);
            Assert.Equal(1f, header["sliding_parkingSensor"].speed);

            // A panel shown while the main vehicle has no parking sensor is expected to be
            // destroyed, so Find returns null.
            var other = new SimulatedVehicle(new GameObject("Van"), parkingSensor: false);
            _sim.Resolve<VehicleService>().SetMainVehicle(other);
            var removed = Panel(typeof(HCOM_IG_ParkingSensorPanel), typeof(HDES_IG_ParkingSensorPanel));
            removed.name = "NoSensor";
            Show(removed);
            Assert.Null(EngineLoop.Find("NoSensor"));
        }

        [Fact]
        public void Slope()
        {
            // Local factory that builds, wires and shows a fresh slope panel.
            HDES_IG_SlopePanel SlopePanel()
            {
                var panel = Panel(typeof(HCOM_IG_SlopePanel), typeof(HDES_IG_SlopePanel));
                var descriptor = panel.GetComponent<HDES_IG_SlopePanel>();
                descriptor.INFSlope = Child<Text>(panel).gameObject;
                descriptor.SlopeSign = Child<Image>(panel).gameObject;
                Show(panel);
                return descriptor;
            }
            // This panel is created before any main vehicle exists. The later assertion expects it
            // to show the slope once the vehicle is registered.
            var beforeVehicle = SlopePanel();
            var vehicle = Vehicle();
            var slope = SlopePanel();

            // At slope 6 the text stays hidden until the test calls ReturnToRoad. After that,
            // slopes 4 then 7 make it visible.
            vehicle.Inclinometer.Slope = 6;
            Frames(2);
            Assert.False(slope.INFSlope.activeSelf);
            vehicle.Offroad.ReturnToRoad();
            vehicle.Inclinometer.Slope = 4;
            Frames(1);
            vehicle.Inclinometer.Slope = 7;
            Frames(1);
            Assert.True(slope.INFSlope.activeSelf && beforeVehicle.INFSlope.activeSelf);
            Assert.Equal("5%", slope.INFSlope.GetComponent<Text>().text);
            Assert.Equal(30f, slope.INFSlope.transform.localEulerAngles.z, 3);

            // A slope of 2 hides the sign.
            vehicle.Inclinometer.Slope = 2;
            Frames(1);
            Assert.False(slope.SlopeSign.activeSelf);
            // Leaving the road hides the text even at slope 9.
            vehicle.Inclinometer.Slope = 9;
            vehicle.Offroad.LeaveRoad(2);
            Frames(1);
            Assert.False(slope.INFSlope.activeSelf);
        }

        [Fact]
        public void Timer()
        {
            // SESSION_TIME seeds the countdown in seconds, so the display starts at "00:03".
            _sim.Resolve<IContextService>().OriginalExerciseParameters["SESSION_TIME"] = "3";
            var panel = Panel(typeof(HCOM_IG_Timer), typeof(HDES_IG_Timer));
            var timer = panel.GetComponent<HDES_IG_Timer>();
            timer.tenMinute = Child<Text>(panel);
            timer.unitMinute = Child<Text>(panel);
            timer.tenSecond = Child<Text>(panel);
            timer.unitSecond = Child<Text>(panel);
            Show(panel);
            string Shown() => timer.tenMinute.text + timer.unitMinute.text + ":" + timer.tenSecond.text + timer.unitSecond.text;

            Assert.Equal("00:03", Shown());
            Frames(51);
            Assert.Equal("00:02", Shown());
            // Once the countdown runs out, the display freezes. Remaining time keeps falling past
            // -1 s.
            Frames(100);
            var atEnd = Shown();
            Frames(100);
            Assert.Equal(atEnd, Shown());
            Assert.True(_sim.Resolve<SMKTimeManager>().GetRemainingTime() < -1f);
        }

        [Fact]
        public void WeatherAndTime()
        {
            // The environment is initialized before the panel, which then starts with the sun icon
            // and hour 1.
            _sim.Initialize();
            var panel = Panel(typeof(HCOM_IG_WeatherAndTime), typeof(HDES_IG_WeatherAndTime));
            var icons = panel.GetComponent<HDES_IG_WeatherAndTime>();
            icons.weatherIcon = Child<Image>(panel);
            icons.timeIcon = Child<Image>(panel);
            Show(panel);
            Assert.Equal("IG_SunIcon", icons.weatherIcon.sprite.name);
            Assert.Equal("IG_Hour_1", icons.timeIcon.sprite.name);

            var environment = _sim.Resolve<IEnvironmentService>();
            // Modifier changes update the icons immediately, with no frames in between.
            environment.SetModifier(EnvironmentParams.TWeather.SNOW);
            environment.SetModifier(EnvironmentParams.TDaytime.DUSK);
            Assert.Equal("IG_SnowIcon", icons.weatherIcon.sprite.name);
            Assert.Equal("IG_Hour_3", icons.timeIcon.sprite.name);
            // Re-enabling the panel keeps its environment subscription alive.
            panel.SetActive(false);
            panel.SetActive(true);
            environment.SetModifier(EnvironmentParams.TWeather.RAINY);
            Assert.Equal("IG_RainIcon", icons.weatherIcon.sprite.name);
        }

        [Fact]
        public void TripComputer()
        {
            var vehicle = Vehicle();
            // A consumption of 7.25 is later shown as "07.3", with two integer digits and one
            // decimal.
            vehicle.FuelTank.Consumption = 7.25f;
            var panel = Panel(typeof(HCOM_TP_DriverDisplay), typeof(HDES_TP_DriverDisplay));
            var display = panel.GetComponent<HDES_TP_DriverDisplay>();
            display.BrandLogo = Child<Image>(panel);
            display.OdometerText = Child<Text>(panel);
            display.AutonomyText = Child<Text>(panel);
            display.DistanceTraveledText = Child<Text>(panel);
            display.AverageDistanceText = Child<Text>(panel);
            display.CurrentFuelConsumptionText = Child<Text>(panel);
            display.AverageFuelConsumptionText = Child<Text>(panel);
            display.TimeTravelText = Child<Text>(panel);
            Show(panel);

            // An odometer of 1234.4 shows "1234". 5400 seconds shows "01:30", which is one hour
            // thirty minutes. Autonomy shows "---" in this state.
            Write(DataBusKey.Odometer, 1234.4f);
            Write(DataBusKey.SufficientMeanSpeed, true);
            Write(DataBusKey.Autonomy, 1500f);
            Write(DataBusKey.TimeTravelInSeconds, 5400f);
            Assert.Equal("1234", display.OdometerText.text);
            Assert.Equal("---", display.AutonomyText.text);
            Assert.Equal("01:30", display.TimeTravelText.text);

            // Ignition position -1 blanks the odometer and the travel time.
            Write(DataBusKey.IgnitionKey, -1);
            Assert.Equal("", display.OdometerText.text);
            Assert.Equal("", display.TimeTravelText.text);

            // With the engine running, the text comes back and autonomy 420 is shown as a number.
            Write(DataBusKey.EngineRunning, true);
            Write(DataBusKey.Autonomy, 420f);
            Write(DataBusKey.SufficientSpeed, true);
            Assert.Equal("1234", display.OdometerText.text);
            Assert.Equal("420", display.AutonomyText.text);
            Assert.Equal("07.3", display.CurrentFuelConsumptionText.text);
            vehicle.FuelTank.Consumption = 9f;
            Frames(60);
            Assert.Equal("09.0", display.CurrentFuelConsumptionText.text);
            // The current consumption keeps updating after SufficientMeanSpeed turns false.
            Write(DataBusKey.SufficientMeanSpeed, false);
            vehicle.FuelTank.Consumption = 11f;
            Frames(60);
            Assert.Equal("11.0", display.CurrentFuelConsumptionText.text);
        }

        [Fact]
        public void DataBusTextReader()
        {
            // XRDevice.isPresent is static, so it is reset in finally to keep the XR setting from
            // leaking into other tests.
            XRDevice.isPresent = true;
            try
            {
                var reader = new GameObject("Reader", typeof(Canvas), typeof(BasicDataBusConfigurator), typeof(BasicDatabusReader)).GetComponent<BasicDatabusReader>();
                var configurator = reader.GetComponent<BasicDataBusConfigurator>();
                configurator.planeDistance = 2f;
                configurator.offSetVR = 30f;
                configurator.background = Child<RectTransform>(reader.gameObject);
                reader.velocity = Child<Text>(reader.gameObject);
                reader.massLoaded = Child<Text>(reader.gameObject);
                reader.gear = Child<Text>(reader.gameObject);
                reader.lift = Child<Text>(reader.gameObject);
                reader.tilt = Child<Text>(reader.gameObject);
                _sim.Container.Inject(reader);

                // Values are formatted with two decimals, so 3.456 gives "3.46". Gear 2 shows
                // "Direct", and tilt is never written, so its text stays null.
                Write(DataBusKey.Velocity, 3.456f);
                Write(DataBusKey.Gear, 2);
                Write(DataBusKey.Lift, 1.5f);
                Frames(1);
                Assert.Equal("Velocity 3.46 Km/h", reader.velocity.text);
                Assert.Equal("Gear Direct", reader.gear.text);
                Assert.Equal("Lift 1.50 M", reader.lift.text);
                Assert.Null(reader.tilt.text);
                var canvas = reader.GetComponent<Canvas>();
                // In XR the canvas switches to ScreenSpaceCamera using the configured plane
                // distance, and the background is shifted by offSetVR.
                Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
                Assert.Equal(2f, canvas.planeDistance);
                Assert.Equal(30f, configurator.background.rect.y);

                // A planeDistance changed after the first frame is not applied again, so the
                // canvas keeps 2.
                configurator.planeDistance = 5f;
                Write(DataBusKey.Gear, 7);
                Frames(1);
                Assert.Equal("Gear Direct", reader.gear.text);
                Assert.Equal(2f, canvas.planeDistance);
            }
            finally
            {
                XRDevice.isPresent = false;
            }
        }
    }
}
