using System;

using Xamarin.Forms;

namespace TorvoVik.Utils
{
  /// <summary>
  /// While running, sends "TimerTenths" every tenth of a second, "TimerSeconds" every second and
  /// "TimerMinutes" every minute, each with the current time.
  /// </summary>
  public class DXTimer
  {
    public static DXTimer Instance { get; } = new DXTimer();

    private bool running;
    private int ticks;
    private int run;

    public void Start()
    {
      Stop();
      running = true;
      ticks = 0;

      int current = ++run;
      Device.StartTimer(TimeSpan.FromMilliseconds(100), () => Tick(current));
    }

    public void Stop()
    { running = false; }

    private bool Tick(int current)
    {
      // A timer from an earlier Start ends itself
      if (!running || (current != run))
        return false;

      ticks++;
      DateTimeOffset now = DateTimeOffset.Now;

      MessagingCenter.Send(this, "TimerTenths", now);

      if (ticks % 10 == 0)
        MessagingCenter.Send(this, "TimerSeconds", now);

      if (ticks % 600 == 0)
        MessagingCenter.Send(this, "TimerMinutes", now);

      return true;
    }
  }
}
