/*
 * Carries an error message string for an ad load failure event.
 */
using System;

namespace GoogleMobileAds.Api {
  public class AdFailedToLoadEventArgs : EventArgs {
    public string Message {
      get;
      set;
    }
  }
}
