/*
 * Serves the iGamingInfo contract as a thin pass-through. Every operation hands its argument
 * unchanged to a TelmeRenVelranexInfoCommonMethods object and returns that object's result, adding
 * no validation, caching or error handling. Apart from the logger, nothing is kept between calls,
 * so the operations may be called in any order. TelmeRenVelranexInfoServiceREST repeats the same
 * members against the same helper and namespace, which keeps the two implementations
 * interchangeable.
 */
using System.Reflection;
using System.ServiceModel;
using TelmeRen.Velranex.contract;
using log4net;

namespace TelmeRen.Velranex.implementation
{
    /// <summary>
    /// Exposes the iGamingInfo contract under the v1.1 schema namespace. Each operation only
    /// forwards to a fresh TelmeRenVelranexInfoCommonMethods instance, so behaviour changes belong
    /// there and both endpoints pick them up together.
    /// </summary>
    [ServiceBehavior(Namespace = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1")]
    public class TelmeRenVelranexInfoService : iGamingInfo
    {
        /// <summary>
        /// The logger is named after the declaring class; MethodBase.GetCurrentMethod() runs during
        /// construction, so DeclaringType resolves to this service type.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void TestConnection()
        {
            // This method returns nothing, so a failed check can reach the caller only as an
            // exception thrown by the helper, which this method does not catch.
            new TelmeRenVelranexInfoCommonMethods().TestConnection();
        }

        public void CreateDBFunctions()
        {
            new TelmeRenVelranexInfoCommonMethods().CreateDBFunctions();
        }

        public GetSimpleResponse RefreshSegmentationResult(SegmentationSearchRequest request)
        {
            // The request is passed on as given, so a null request reaches the helper unchanged.
            return new TelmeRenVelranexInfoCommonMethods().RefreshSegmentationResult(request);
        }

        public GetAccountResponse GetPlayerId(string cardNo)
        {
            // The card number is not trimmed or checked here, so any rules about its format live
            // in the helper.
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerId(cardNo);
        }

        public GetPlayerPermissionResponse GetPlayerPermissions(string acctNo)
        {
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerPermissions(acctNo);
        }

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
            // As with every operation here, the helper object is discarded once the response is
            // returned.
            return new TelmeRenVelranexInfoCommonMethods().GetPlayerSegmentDetail(reqst);
        }
    }
}
