/*
 * Fixes the environment for training-manager exercises: daytime, sunny weather, no intensity, no
 * wind and a north wind direction. It writes these to the override configuration whenever the base
 * service asks for context variables. Each value is parsed by name, so Enum.Parse throws if a name
 * is not a member of its enum.
 */
using System;
using TellaDor.Services.EnvironmentService;

public class TMEnvironmentService : EnvironmentService
{
    protected override void SetContextVariables()
    {
        _environmentConfigurationOverride.CurrentDaytime = (EnvironmentParams.TDaytime) 
            Enum.Parse(typeof(EnvironmentParams.TDaytime), "DAY");
        
        _environmentConfigurationOverride.CurrentWeather = (EnvironmentParams.TWeather) 
            Enum.Parse(typeof(EnvironmentParams.TWeather), "SUNNY");
        
        _environmentConfigurationOverride.CurrentIntensity = (EnvironmentParams.TIntensity) 
            Enum.Parse(typeof(EnvironmentParams.TIntensity), "NONE");
        
        _environmentConfigurationOverride.CurrentIntensityWind = (EnvironmentParams.TIntensity) 
            Enum.Parse(typeof(EnvironmentParams.TIntensity), "NONE");
        
        _environmentConfigurationOverride.CurrentDirectionWind = (EnvironmentParams.TDirection) 
            Enum.Parse(typeof(EnvironmentParams.TDirection), "NORTH");
    }
}
