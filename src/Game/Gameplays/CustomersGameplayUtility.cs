/*
 * Static helpers that read and write the customer mode's settings in a level Bundle and clamp them
 * to fixed ranges. Targets use the keys CustomerTarget1–3 and default to 1, 2 and 3. The customer
 * list is stored under "CustomerInfoList" as one string per customer and is read back by splitting
 * each string on semicolons.
 */
using Framework.Types;
using Game.Data;

using Game.Substrates;

using System;

using UnityEngine;

namespace Game.Gameplays
{
    public static class CustomersGameplayUtility
    {
        /// <summary>
        /// Bounds for ClampCustomerChipLimit.
        /// </summary>
        public static readonly Int32 CUSTOMER_TARGET_LIMIT_VALUE_MIN = 1;
        public static readonly Int32 CUSTOMER_TARGET_LIMIT_VALUE_MAX = 100;

        /// <summary>
        /// The maximum here is also the upper bound used by ClampCustomerTarget.
        /// </summary>
        public static readonly Int32 CUSTOMER_LIMIT_VALUE_MIN = 3;
        public static readonly Int32 CUSTOMER_LIMIT_VALUE_MAX = 100;

        public static readonly String CUSTOMER_TARGET_1_KEY = "CustomerTarget1";
        public static readonly Int32 CUSTOMER_TARGET_1_VALUE_DEFAULT = 1;

        public static readonly String CUSTOMER_TARGET_2_KEY = "CustomerTarget2";
        public static readonly Int32 CUSTOMER_TARGET_2_VALUE_DEFAULT = 2;

        public static readonly String CUSTOMER_TARGET_3_KEY = "CustomerTarget3";
        public static readonly Int32 CUSTOMER_TARGET_3_VALUE_DEFAULT = 3;

        public static Int32 ClampCustomerChipLimit(Int32 _value)
        {
            return Mathf.Clamp(_value, CUSTOMER_TARGET_LIMIT_VALUE_MIN, CUSTOMER_TARGET_LIMIT_VALUE_MAX);
        }

        /// <summary>
        /// Targets range from 0 to 100 here; CustomersGameplay.OnValidate then narrows them to the
        /// number of configured customers.
        /// </summary>
        public static Int32 ClampCustomerTarget(Int32 _value)
        {
            return Mathf.Clamp(_value, 0, CUSTOMER_LIMIT_VALUE_MAX);
        }

        public static void SetCustomerInfoList(Bundle _bundle, CustomerInfoList _customersOrderData)
        {
            // Each entry is stored as its ToString() text, in array order.
            CustomerInfo[] customerInfoArray = _customersOrderData.CustomerInfoArray;
            Int32 customerInfoCount = customerInfoArray.Length;
            String[] customerInfoValues = new String[customerInfoCount];
            for (Int32 i = 0; i < customerInfoCount; i++)
            {
                CustomerInfo customerInfo = customerInfoArray[i];
                String customerInfoValue = customerInfo.ToString();
                customerInfoValues[i] = customerInfoValue;
            }
            // SetValue
            _bundle.SetValue("CustomerInfoList", customerInfoValues);
        }

        public static CustomerInfoList GetCustomerInfoList(Bundle _bundle)
        {
            String[] customerInfoValues = null;
            if (!_bundle.TryGetValue("CustomerInfoList", out customerInfoValues))
            {
                // A missing key yields a list built from null rather than an exception.
                return new CustomerInfoList(null);
            }
            const String sep = ";";
            Char[] seps = sep.ToCharArray();
            Int32 count = customerInfoValues.Length;
            CustomerInfo[] customerInfoArray = new CustomerInfo[count];
            for (Int32 i = 0; i < count; i++)
            {
                String customerInfoValue = customerInfoValues[i];
                // Fields are positional: asset id, MinTarget, MaxTarget, customer asset id.
                // "A;2;4;B" sets all four, while "A;2" leaves MaxTarget and CustomerAssetId at
                // their defaults. Int32.Parse throws FormatException on a non-numeric count, which
                // stops the whole load.
                String[] customerResults = customerInfoValue.Split(seps);
                CustomerInfo customerInfo = new CustomerInfo();
                if (customerResults.Length > 0)
                {
                    customerInfo.TargetAssetId = customerResults[0];
                }
                if (customerResults.Length > 1)
                {
                    customerInfo.MinTarget = Int32.Parse(customerResults[1]);
                }
                if (customerResults.Length > 2)
                {
                    customerInfo.MaxTarget = Int32.Parse(customerResults[2]);
                }
                if (customerResults.Length > 3)
                {
                    customerInfo.CustomerAssetId = customerResults[3];
                }
                customerInfoArray[i] = customerInfo;
            }
            return new CustomerInfoList(customerInfoArray);
        }

        public static Int32 GetCustomerTarget1(Bundle _bundle)
        {
            Int32 value = 0;
            // When the key is absent, the default is written back into the bundle before being
            // returned, so a later read finds the key; targets 2 and 3 behave the same way.
            if (_bundle.TryGetValue(CUSTOMER_TARGET_1_KEY, out value))
            {
                return value;
            }
            // SetValue
            _bundle.SetValue(CUSTOMER_TARGET_1_KEY, CUSTOMER_TARGET_1_VALUE_DEFAULT);
            // Return
            return CUSTOMER_TARGET_1_VALUE_DEFAULT;
        }

        public static Int32 GetCustomerTarget2(Bundle _bundle)
        {
            Int32 value = 0;
            if (_bundle.TryGetValue(CUSTOMER_TARGET_2_KEY, out value))
            {
                return value;
            }
            // SetValue
            _bundle.SetValue(CUSTOMER_TARGET_2_KEY, CUSTOMER_TARGET_2_VALUE_DEFAULT);
            // Return
            return CUSTOMER_TARGET_2_VALUE_DEFAULT;
        }

        public static Int32 GetCustomerTarget3(Bundle _bundle)
        {
            Int32 value = 0;
            if (_bundle.TryGetValue(CUSTOMER_TARGET_3_KEY, out value))
            {
                return value;
            }
            // SetValue
            _bundle.SetValue(CUSTOMER_TARGET_3_KEY, CUSTOMER_TARGET_3_VALUE_DEFAULT);
            // Return
            return CUSTOMER_TARGET_3_VALUE_DEFAULT;
        }

        /// <summary>
        /// The setters store the value as given; no clamping is applied here.
        /// </summary>
        public static void SetCustomerTarget1(Bundle _bundle, Int32 _value)
        {
            _bundle.SetValue(CUSTOMER_TARGET_1_KEY, _value);
        }

        public static void SetCustomerTarget2(Bundle _bundle, Int32 _value)
        {
            _bundle.SetValue(CUSTOMER_TARGET_2_KEY, _value);
        }

        public static void SetCustomerTarget3(Bundle _bundle, Int32 _value)
        {
            _bundle.SetValue(CUSTOMER_TARGET_3_KEY, _value);
        }
    }
}
