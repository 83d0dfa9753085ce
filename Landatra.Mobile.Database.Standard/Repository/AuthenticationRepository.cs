/*
 * Stores the signed-in user's access token and role as records in a local Realm database, using
 * the base repository's Realm instance and its Clear method. AddAuth replaces anything stored with
 * one new record, and LogOff removes every record. The query methods read only the first stored
 * record, so before any AddAuth the token is empty and the user is not a demo user.
 */
using System;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Database.Standard.Models;
using System.Linq;
using Realms;
using System.Threading.Tasks;

namespace Landatra.Mobile.Database.Standard.Repository
{
    public class AuthenticationRepository : BaseRepository<AuthenticationModelRm, AuthenticationModelRm>,
        IAuthenticationRepository
    {
        public async Task AddAuth(string accessToken, string role)
        {
            // Clear commits its own write transaction first, so the asynchronous write below
            // starts from an empty set and only the new record remains.
            Clear();

            await RealmDb.WriteAsync(x =>
            {
                var authModel = new AuthenticationModelRm
                {
                    AccessToken = accessToken,
                    Role = role
                };
                x.Add(authModel, false);
            });
        }

        public async Task LogOff()
        {
            Clear();
            await Task.FromResult(0);
        }

        public string GetToken()
        {
            try
            {
                var authModel = All.FirstOrDefault();

                // With no stored record the null-conditional gives null, and the empty string is
                // returned instead.
                return authModel?.AccessToken ?? string.Empty;

            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public bool IsDemoUser()
        {
            try
            {
                var authModel = All.FirstOrDefault();

                var role = authModel?.Role ?? string.Empty;

                // This is an exact, case-sensitive comparison, and a missing record or role gives
                // an empty string and so false.
                return role == "DemoAccount";

            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public bool CheckToken()
        {
            return All.Any();
        }

        public bool IsLoginRequired()
        {
            return !All.Any();
        }

        internal override AuthenticationModelRm CreateInstance()
        {
            return new AuthenticationModelRm();
        }

        internal override AuthenticationModelRm UpdateModel(AuthenticationModelRm reamModel, AuthenticationModelRm model)
        {
            // Returns the stored object unchanged, so the base Update only makes sure a record
            // exists.
            return reamModel;
        }
    }
}
