/*
 * Issues and checks HMAC-SHA256 signed JWTs whose name claim identifies the caller. GenerateToken
 * and GetPrincipal both derive the key from the ASCII bytes of TokenData.secret and use
 * TokenData's issuer and audience, so a token validates only while those values match on both
 * sides. ValidateToken builds on GetPrincipal and reduces a valid token to its name claim.
 */
using System;
using System.Security.Claims;
using System.IdentityModel.Tokens;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using SharedKernel.Global_Net;


namespace Api.Authorization_Net.Helper
{
    public class TokenManager
    {
        //GenerateToken Method Only For Generating Token
        public static string GenerateToken(string username)
        {
    
            var key = Encoding.ASCII.GetBytes(TokenData.secret);
            var symmetricKey = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(key);
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new Claim[]
                                {
                                    new Claim(ClaimTypes.Name, username)
                                }),
                Issuer = TokenData.issuer, //not required
                Audience = TokenData.audience, //not required 
                Expires = DateTime.UtcNow.AddMinutes(ConnectionManager.TokenExpireMinutes), //Expired in these time 
                NotBefore=DateTime.UtcNow,

                SigningCredentials = new SigningCredentials(symmetricKey, Microsoft.IdentityModel.Tokens.SecurityAlgorithms.HmacSha256Signature)
            };
            var tokenHandler = new JwtSecurityTokenHandler();
            var jwtSecurityToken = tokenHandler.CreateJwtSecurityToken(tokenDescriptor);

            return tokenHandler.WriteToken(jwtSecurityToken);
        }

        //ValidateToken Method Only For Validating Token
        public static ClaimsPrincipal GetPrincipal(string token)
        {

            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                // ReadToken parses without checking the signature. A string that is not a JWT
                // throws here, and the catch below turns that into null.
                var jwtToken = (JwtSecurityToken)tokenHandler.ReadToken(token);

                if (jwtToken == null)
                    return null;

                var key = Encoding.ASCII.GetBytes(TokenData.secret);

                //store secret key and other data in Token Data class
                //under Shared Global class library
                var parameters = new TokenValidationParameters()
                {
                    RequireExpirationTime = true,
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    IssuerSigningKey = new SymmetricSecurityKey(key),

                    ValidIssuer = TokenData.issuer,
                    ValidAudience = TokenData.audience,

                    ClockSkew = TimeSpan.Zero
                };

                SecurityToken securityToken;
                // Throws on a bad signature, a wrong issuer or audience, a missing expiry or an
                // expired token. Every such exception is caught below and reported as null.
                var principal = tokenHandler.ValidateToken(token, parameters, out securityToken);

                return principal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string ValidateToken(string token)
        {
            string username = null;
            var simplePrinciple = GetPrincipal(token);
            if(simplePrinciple==null)
            {
                return null;
            }
            ClaimsIdentity identity = null;

            try
            {
                identity = (ClaimsIdentity)simplePrinciple.Identity;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            // Returns the first Name claim, which is the value GenerateToken stored from its
            // username argument.
            var usernameClaim = identity.FindFirst(ClaimTypes.Name);
            username = usernameClaim.Value;
            return username;
        }
    }
}
