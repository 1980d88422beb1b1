/*
 * Holds the signed-in account in a caller-supplied dictionary and exposes the API and error
 * helpers shared by the view models. Stored properties go through GetStoredProperty, which throws
 * for a missing or null entry, and SetStoredProperty, which removes the entry when given null.
 * SaveLogin copies a successful attempt's response into the dictionary, IsLoggedIn checks it, and
 * LogOut tells the server and clears it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalvaren.AppCommon.API;
using Dalvaren.AppCommon.Model;

namespace Dalvaren.AppCommon.ViewModels
{
    public class MainVM
    {
        protected IDictionary<string, object> props;

        public virtual int AccountID
        {
            get
            {
                // Unboxing needs an int in the dictionary; a missing entry makes this throw, which
                // IsLoggedIn treats as logged out.
                return (int)GetStoredProperty("AccountID");
            }
            set
            {
                SetStoredProperty("AccountID", value);
            }
        }
        public string ApiKey
        {
            get
            {
                return (string)GetStoredProperty("ApiKey");
            }
            set
            {
                SetStoredProperty("ApiKey", value);
            }
        }


        public string AppGUID
        {
            get
            {
                // Created on first read and stored, so later reads return the same GUID for as
                // long as the dictionary keeps it.
                if (!props.ContainsKey("AppGUID"))
                {
                    SetStoredProperty("AppGUID", Guid.NewGuid().ToString());
                }

                return (string)GetStoredProperty("AppGUID");
            }
        }

        public string IDX
        {
            get
            {
                return (string)GetStoredProperty("IDX");
            }
            set
            {
                SetStoredProperty("IDX", value);
            }
        }

        /// <summary>
        /// Not kept in the dictionary, so it lasts only as long as this object.
        /// </summary>
        public string LoginUrl { get; set; }

        public IApiHelper Api { get; set; }

        public IErrorHelper ErrorHelper { get; set; }

        public MainVM(IDictionary<string, object> propDictionary)
        {
            if (propDictionary == null)
                throw new ArgumentNullException("propDictionary cannot be null");

            props = propDictionary;
        }

        protected object GetStoredProperty(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            if (!props.ContainsKey(name))
                throw new ArgumentException("Property Does Not Exist");

            object prop = props[name];

            // Callers therefore never receive null; IsLoggedIn catches these exceptions.
            if (prop == null)
                throw new Exception("Property " + name + " is null");

            return prop;
        }

        protected void SetStoredProperty(string name, object val)
        {
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Property Name cannot be blank");

            if (val == null)
            {
                // Setting null deletes the key, so a later get throws ArgumentException rather
                // than returning null.
                props.Remove(name);
                return;
            }

            props[name] = val;
        }


        public bool IsLoggedIn()
        {
            try
            {
                //we're logged in if there's an AccountID, APIKey and IDX in the props
                if (AccountID <= 0)
                    return false;

                if (String.IsNullOrWhiteSpace(ApiKey))
                    return false;

                if (String.IsNullOrWhiteSpace(IDX))
                    return false;

                //otherwise, it's true
                return true;
            }
            catch
            {
                // Any failure from the stored getters, such as a missing key or a non-int
                // AccountID, counts as not logged in.
                return false;
            }
        }

        public async Task LogOut()
        {
            //clear out the login
            await Api.PostAsync("mobile/logout", "{IDX: '" + IDX + "'}");
            // 0 is stored, not removed, and fails IsLoggedIn's positive check, while IDX and
            // ApiKey are removed; if the logout post throws, nothing is cleared.
            AccountID = 0;
            IDX = null;
            ApiKey = null;
            LoginUrl = null;
        }

        public void SaveLogin(ILoginAttempt login)
        {
            // Guards direct callers; the view models call this only after checking AuthSucceeded.
            if (!login.AuthSucceeded)
                throw new Exception("Login was unsuccessful");

            Shared.Mobile.MobileReturnLogin resp = login.AuthResponse;

            AccountID = resp.AccountID;

            // A null IDX or APIKey in the response removes the stored key, which leaves IsLoggedIn
            // false.
            IDX = resp.IDX;

            ApiKey = resp.APIKey;
            LoginUrl = resp.LoginURL;
        }
    }
}
