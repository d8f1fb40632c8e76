namespace SelbeRio.Interface.DRM.Code.Activation
{
    /// <summary>
    /// Why an activation result is what it is; the _LOCAL ones are set on this side, not by the
    /// server.
    /// </summary>
    public enum ActivationResultMetadata
    {
        UNKNOWN,
        KEY_FORMAT_FAIL_LOCAL,
        INTERNET_CHECK_FAIL_LOCAL,
        INTERNAL_ERROR_LOCAL,
        CONNECTION_ERROR_LOCAL,
        NO_DATA_LOCAL,
        NO_KEY_FOR_REACTIVATE,
        AUTH_ID_FAIL_LOCAL,
        VERIFY_FAIL_LOCAL,
        PARSE_FAIL_LOCAL
    }
}
