// ReSharper disable InconsistentNaming

namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Json.NET writes these field names unchanged as the keys of the Android registration body.
    /// </summary>
    public class AndroidRegistrationRequest
    {
        public string guid;
        public string androidId;
        public string serialNumber;
        public string clientTypeName;
        public string idForAdvertiser;
    }
}
