/*
 * Extension methods that call each subscriber of an Action delegate one at a time. An exception
 * from one handler is logged through the given log4net logger, and the remaining handlers still
 * run. A null delegate, meaning no subscribers, does nothing.
 */
namespace TSProviders
{
  using System;
  using log4net;

  public static class EventHelper
  {
    private static void UnsafeFire(ILog logger, Delegate del, params object[] args)
    {
      if (del == null) return;

      // Calling handlers one by one through the invocation list, instead of invoking the delegate
      // once, is what keeps one throwing subscriber from skipping the rest.
      foreach (var handler in del.GetInvocationList())
      {
        try
        {
          handler.DynamicInvoke(args);
        }
        catch (Exception e)
        {
          logger.Error(e.Message);
        }
      }
    }

    public static void Fire(this Action del, ILog logger)
    {
      UnsafeFire(logger, del);
    }

    public static void Fire<T>(this Action<T> del, ILog logger, T t)
    {
      UnsafeFire(logger, del, t);
    }

    public static void Fire<T, U>(this Action<T, U> del, ILog logger, T t, U u)
    {
      UnsafeFire(logger, del, t, u);
    }

    public static void Fire<T, U, V>(this Action<T, U, V> del, ILog logger, T t, U u, V v)
    {
      UnsafeFire(logger, del, t, u, v);
    }

    public static void Fire<T, U, V, W>(this Action<T, U, V, W> del, ILog logger, T t, U u, V v, W w)
    {
      UnsafeFire(logger, del, t, u, v, w);
    }
  }
}
