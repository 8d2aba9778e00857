/*
 * Implements iGamingInfo a second time, with members identical to TelmeRenVelranexInfoService:
 * each operation delegates to a new TelmeRenVelranexInfoCommonMethods and returns its result
 * untouched. Both classes declare the same service namespace, so their published metadata matches.
 * A change to an operation's behaviour belongs in the shared helper. A change to a signature must
 * be made in both classes to keep them in step with the contract.
 */
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.ServiceModel;
using TelmeRen.Velranex.contract;
using System.Reflection;
using log4net;

namespace TelmeRen.Velranex.implementation
{
    /// <summary>
    /// This value is kept identical to the one on TelmeRenVelranexInfoService, so both
    /// implementations publish under one namespace.
    /// </summary>
    [ServiceBehavior(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class TelmeRenVelranexInfoServiceREST : iGamingInfo
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void TestConnection()
        {
            // Any exception from the helper's connection test propagates unchanged, because this
            // void method has no catch.
            new TelmeRenVelranexInfoCommonMethods().TestConnection();
        }

        public void CreateDBFunctions()
        {
            // Delegates the creation of database functions; this class records nothing, so
            // repeated calls each reach the helper.
            new TelmeRenVelranexInfoCommonMethods().CreateDBFunctions();
        }

        /// <summary>
        /// Each call builds its own TelmeRenVelranexInfoCommonMethods, so requests share no instance
        /// state through this class.
        /// </summary>
        public GetSimpleResponse RefreshSegmentationResult(SegmentationSearchRequest request)
        {
            return new TelmeRenVelranexInfoCommonMethods().RefreshSegmentationResult(request);
        }

        public GetAccountResponse GetPlayerId(string cardNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerId(cardNo);
        }

        public GetPlayerPermissionResponse GetPlayerPermissions(string acctNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerPermissions(acctNo);
        }

        /// <summary>
        /// This operation takes a card number, while the neighbouring permission and balance
        /// operations take an account number; both kinds of string are forwarded as received.
        /// </summary>
        public GetPlayerOutletAccessByCardResponse OutletAccessByCard(string cardNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().OutletAccessByCard(cardNo);
        }

        public GetPlayerPlayResponse GetPlayerPlayInfo(GetPlayerPlayRequest reqst)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerPlayInfo(reqst);
        }

        public GetActiveCardsResponse GetPlayerActiveCards(string acctNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerActiveCards(acctNo);
        }

        public PlayerVisitsResponse GetPlayerVisits(PlayerVisitRequest reqst)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerVisits(reqst);
        }

        public GetJackpotPayoutResponse GetJackpotPayouts(GetJackpotPayoutRequest reqst)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetJackpotPayouts(reqst);
        }

        public PlayerSpecialDatesResponse GetPlayerSpecialDates(string acctNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerSpecialDates(acctNo);
        }

        public GetPointsBalanceResponse GetPointsBalances(string acctNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPointsBalances(acctNo);
        }

        public GetPlayerVisitResponse GetPlayerVisitDetail(PlayerVisitRequest reqst)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerVisitDetail(reqst);
        }

        public GetSegmentedPlayersResponse GetPlayerSegmentDetail(GetSegmentedPlayersRequest reqst)
        {
            // The segment request object travels to the helper unchanged, including a null one.
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerSegmentDetail(reqst);
        }
    }
}
