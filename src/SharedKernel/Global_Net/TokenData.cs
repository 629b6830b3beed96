namespace SharedKernel.Global_Net
{
    //store secret key and other data of the token
    public static class TokenData
    {
        public const string secret = "DALTATO-Authorization-Net-Token-Secret-Key-2024";
        public const string issuer = "Api.Authorization_Net";
        public const string audience = "DALTATO.MobileApp";
    }
}
