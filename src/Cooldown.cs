/*
 * Keeps a cooldown's end moment in the user data under a resource key, stored as ticks of a
 * Unix-epoch TimeSpan. Discharge writes now plus Duration and announces it with a message.
 * Remaining reads the value back and clamps it to zero once it has passed. IsCharging is true
 * while any time remains.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Cooldown", menuName = "Cooldown")]
public class Cooldown : ScriptableObject
{
    [SerializeField] private Resource _resourceTS;
    [SerializeField] private int _timeMS;

    public bool IsCharging => Remaining() != TimeSpan.Zero;
    public virtual Resource ResourceTS => _resourceTS;
    public virtual TimeSpan Duration => TimeSpan.FromMilliseconds(_timeMS);

    public void Discharge()
    {
        var endTime = GameTime.GetUnixTime() + Duration;
        MonoSingleton<GameApp>.Instance.UserData.Set(_resourceTS, endTime.Ticks);
        MessagesSystem.Send(this, new CooldownDischargeMessage(this));
    }

    public TimeSpan Remaining()
    {
        // Ticks are read back as a TimeSpan on the same Unix-epoch base that Discharge wrote, so
        // the two can be compared directly.
        var endTime = TimeSpan.FromTicks(MonoSingleton<GameApp>.Instance.UserData.Get(_resourceTS));
        var currentTime = GameTime.GetUnixTime();
        if (endTime < currentTime)
            return TimeSpan.Zero;
        return endTime - currentTime;
    }
}
