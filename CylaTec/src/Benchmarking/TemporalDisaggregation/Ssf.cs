/*
 * Two plain enums select a filtering option and a model form; Model is also serializable and
 * COM-visible.
 */
using System;
using System.Runtime.InteropServices;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    public enum SsfOption {DKF, AKF_Fixed, AKF_Diffuse}

    [Serializable]
    [ComVisible(true)]
    public enum Model { AR1, I1, I1AR1, I2, I3}
}
