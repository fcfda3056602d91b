// ReSharper disable InconsistentNaming

namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Body of the iOS registration request; Json.NET writes each field name as its key.
    /// </summary>
    public class AppleUserRegistrationRequest
    {
        public string guid;
        public string clientTypeName;
        public string idForVendor;
        public string idForAdvertiser;
    }
}
