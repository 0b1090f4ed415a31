/*
 * Gets the device's position through MAUI Geolocation: a fresh fix with a timeout, the last cached
 * fix, a probe for whether GPS is switched on, and a distance check against a target point.
 * GetCurrentLocation and CancelRequest share a cancellation source and an in-progress flag, so a
 * cancel only acts while a fix is being awaited. GetCurrentLocation and GetCachedLocation turn
 * failures into null instead of throwing, and GetCurrentLocation also returns null for
 * mock-provider fixes by default.
 */
using ModelsSharedProject;

namespace TalvoTec.Custom.Helpers
{
    public class LocationHelper
    {
        /// <summary>
        /// Replaced on every GetCurrentLocation call, so CancelRequest only reaches the most recent
        /// request.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        /// <summary>
        /// True only while GetCurrentLocation is awaiting a fix.
        /// </summary>
        private bool _isCheckingLocation;

        /// <summary>
        /// When true, fixes that report a mock provider are treated as no location at all.
        /// </summary>
        private bool handleMockLocationAsNull = true;

        public LocationHelper()
        {

        }
        /// <summary>
        /// Probes with a lowest-accuracy request and a two-second timeout; only
        /// FeatureNotEnabledException gives false, any other exception reaches the caller, and a
        /// null fix still counts as enabled.
        /// </summary>
        public static async Task<bool> IsGPSEnabled()
        {
            try
            {
                GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Lowest, TimeSpan.FromSeconds(2));
                var cancellationTokenSource = new CancellationTokenSource();
                await Geolocation.GetLocationAsync(request, cancellationTokenSource.Token);
            }
            catch (FeatureNotEnabledException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns null when no fix is available, including a rejected mock fix; otherwise it
        /// compares the straight-line distance in kilometres between the current position and the
        /// given point with the threshold below.
        /// </summary>
        public static async Task<bool?> ValidateDistance(double latitude, double longitude, double thresholdKilometers, GeolocationAccuracy accuracy)
        {
            LocationHelper locationHelper = new LocationHelper();
            var location = await locationHelper.GetCurrentLocation(accuracy);

            if (location == null) return null;

            var resultKilometers = Location.CalculateDistance(location, new Location(latitude, longitude), DistanceUnits.Kilometers);

            if (resultKilometers > (thresholdKilometers / 1000))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests a fresh fix that times out after AppConfig.GpsRequestTimeout seconds; any
        /// exception, a null fix or a mock fix ends in null.
        /// </summary>
        public async Task<Location> GetCurrentLocation(GeolocationAccuracy requestedAccuracy = GeolocationAccuracy.Medium)
        {
            try
            {
                // Marks the request as in flight so CancelRequest may act on it.
                _isCheckingLocation = true;

                GeolocationRequest request = new GeolocationRequest(requestedAccuracy, TimeSpan.FromSeconds(AppConfig.GpsRequestTimeout));

                _cancelTokenSource = new CancellationTokenSource();

                Location location = await Geolocation.Default.GetLocationAsync(request, _cancelTokenSource.Token);

                if (location != null)
                {
                    if(handleMockLocationAsNull && location.IsFromMockProvider)
                    {
                        return null;
                    }
                    return location;
                }
            }
            catch (Exception ex)
            {
                //  Unable to get location
            }
            finally
            {
                // Cleared after success, failure or cancellation, so a later CancelRequest leaves
                // a finished request alone.
                _isCheckingLocation = false;
            }

            return null;
        }

        /// <summary>
        /// Returns the platform's last known fix without making a new request; mock fixes are not
        /// filtered here, and every exception type, like a missing cached fix, ends in null.
        /// </summary>
        public async Task<Location> GetCachedLocation()
        {
            try
            {
                Location location = await Geolocation.Default.GetLastKnownLocationAsync();
                if (location != null)
                    return location;
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
            }
            catch (Exception ex)
            {
                // Unable to get location
            }

            return null;
        }
        /// <summary>
        /// Cancels only while a request is in flight and not yet cancelled; the cancelled
        /// GetLocationAsync throws, and GetCurrentLocation turns that into null.
        /// </summary>
        public void CancelRequest()
        {
            if (_isCheckingLocation && _cancelTokenSource != null && !_cancelTokenSource.IsCancellationRequested)
                _cancelTokenSource.Cancel();
        }

        public async Task CheckMock()
        { 
            GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium);
            Location location = await Geolocation.GetLocationAsync(request);

            if (location != null)
            {
                string hasMockProvider = location.IsFromMockProvider ? "is" : "is not";
            }
        }
    }

}
