/*
 * Shows icons for the current weather and time of day from the environment configuration, using
 * sprites from the HUD atlas. PostInject starts loading the atlas. InitializeComponent applies the
 * current configuration at once and then subscribes to later changes. OnEnable and OnDisable add
 * and remove that subscription.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_IG_WeatherAndTime : AbstractHComponent
    {
        private SpriteAtlas atlas;
        private HDES_IG_WeatherAndTime weatherAndTimeDescriptor;

        [Inject]
        IEnvironmentService environmentService;

        [Inject]
        public void PostInject()
        {
            // The returned atlas is stored now, and HandleOnAtlasReady overwrites it when the load
            // callback fires; OnEnvConfiguration reads whichever is held.
            atlas = atlasLoader.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady); 
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (UnityEngine.U2D.SpriteAtlas)commonAtlas;
        }

        public override void ShowComponent(object screenData = null)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            weatherAndTimeDescriptor = (HDES_IG_WeatherAndTime)descriptor;
            OnEnvConfiguration(environmentService.EnvironmentConfig);
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            // A weather or daytime value not listed in these switches leaves its icon as it was.
            switch (environmentConfiguration.CurrentWeather)
            {
                case EnvironmentParams.TWeather.CLOUDY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_CloudsIcon");
                    break;

                case EnvironmentParams.TWeather.HAIL:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_HailIcon");
                    break;

                case EnvironmentParams.TWeather.ICY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_FrostIcon");
                    break;

                case EnvironmentParams.TWeather.RAINY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_RainIcon");
                    break;

                case EnvironmentParams.TWeather.SUNNY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_SunIcon");
                    break;

                case EnvironmentParams.TWeather.SNOW:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_SnowIcon");
                    break;
            }

            switch (environmentConfiguration.CurrentDaytime)
            {
                case EnvironmentParams.TDaytime.DAWN:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_2");
                    break;

                case EnvironmentParams.TDaytime.DAY:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_1");
                    break;

                case EnvironmentParams.TDaytime.DUSK:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_3");
                    break;

                case EnvironmentParams.TDaytime.NIGHT:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_4");
                    break;
            }

        }

        void OnEnable()
        {
            // The descriptor is null until InitializeComponent, which makes the first subscription
            // itself, so this only re-subscribes after a disable.
            if (ObjectUtil.IsNotNull(weatherAndTimeDescriptor))
                environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        void OnDisable()
        {
        environmentService.OnEnvConfiguration -= OnEnvConfiguration;
    }
    }
}
