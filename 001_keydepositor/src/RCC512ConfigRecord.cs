/*
 * Groups the data for one controller configuration: lists of factors, users, credentials with
 * rights, and rights with functions, plus a ConfigData object, each exposed through a read-write
 * property.
 */
using System.Collections.Generic;
using keydepositor.Config;

namespace keydepositor
{
    class RCC512ConfigRecord
    {
        private List<RACSFactor> _Factors;
        private List<RACSUser> _Users;
        private List<CredentialWithRight> _Credentials;
        private List<RightWithFunction> _Rights;
        private List<RulesWithRight> _RulesWR;
        private List<ScheduleWithDays> _ScheduleWR;
        private ConfigData _ConfigData;

        /// <summary>
        /// Keeps the caller's list references, so later changes to those lists show through the
        /// properties. The rules and schedule lists are not assigned here and stay null.
        /// </summary>
        public RCC512ConfigRecord(List<RACSFactor> Factors, List<RACSUser> Users, List<CredentialWithRight> Credentials, List<RightWithFunction> Rights, ConfigData CD)
        {
            _Factors = Factors;
            _Users = Users;
            _Credentials = Credentials;
            _ConfigData = CD;
            _Rights = Rights;
        }
        public List<RACSFactor> Factors
        {
            get { return _Factors; }
            set { _Factors = value; }
        }

        public List<RACSUser> Users
        {
            get { return _Users; }
            set { _Users = value; }
        }

        public List<CredentialWithRight> Credentials
        {
            get { return _Credentials; }
            set { _Credentials = value; }
        }

        public List<RightWithFunction> Rights
        {
            get { return _Rights; }
            set { _Rights = value; }
        }

        public ConfigData ConfigData
        {
            get { return _ConfigData; }
            set { _ConfigData = value; }
        }

    }
}
