/*
 * Base for repositories that keep objects of one Realm type in the local database file, opening a
 * Realm instance with the shared configuration when constructed. Subclasses supply how to create a
 * blank object and how to apply a model to a stored one. Update combines these by fetching or
 * creating a single stored object and applying the model inside a write transaction.
 */
using System;
using System.Linq;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Database.Standard.Common;
using Realms;

namespace Landatra.Mobile.Database.Standard.Repository
{
    public abstract class BaseRepository<T, TM> : IBaseRepository<TM>
        where T : RealmObject
    {
        internal Realm RealmDb;

        internal abstract T CreateInstance();
        internal abstract T UpdateModel(T reamModel, TM model);

        protected BaseRepository()
        {
            RealmDb = Realm.GetInstance(RealmConfig());
        }

        public void Clear()
        {
            try
            {
                using (var trans = RealmDb.BeginWrite())
                {
                    RealmDb.RemoveAll<T>();
                    trans.Commit();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the first stored object, or adds a blank one from CreateInstance in its own
        /// committed transaction, so callers always get an object already in the database.
        /// </summary>
        internal T GetSignleEntity()
        {
            var firstModel = RealmDb.All<T>().FirstOrDefault();
            if (firstModel != null) return firstModel;

            using (var trans = RealmDb.BeginWrite())
            {
                var instance = CreateInstance();
                RealmDb.Add(instance, update: false);
                trans.Commit();

                return instance;
            }
        }


        internal IQueryable<T> All => RealmDb.All<T>();

        public void Update(TM model)
        {
            // This runs before the write below is opened because it may open a write transaction
            // of its own, and Realm does not allow nested write transactions.
            var firstModel = GetSignleEntity();

            using (var trans = RealmDb.BeginWrite())
            {
                // The stored entity fetched above is the one changed.
                UpdateModel(firstModel, model);
                trans.Commit();
            }
        }

        public RealmConfiguration RealmConfig()
        {
           var config = new RealmConfiguration("landatra.realm");

           config.SchemaVersion = 19;
           return config;
        }
    }
}
