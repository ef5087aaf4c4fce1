/*
 * Immutable record of one property subscription: who subscribes, who publishes, which property id,
 * and the ICetEventable target. Every field is readonly and has only a getter.
 */
using ZallanexElectric.Cet.FrameDtm;

namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    public class PropertySubsciptionInfo
    {
        private readonly string subscriber;
        private readonly string publisher;
        private readonly string propertyID;
        private readonly ICetEventable target;

        /// <summary>
        /// The arguments come in the order subscriber, publisher, property id, then target.
        /// Swapping the first three strings would compile without error, so call sites must keep
        /// this order.
        /// </summary>
        public PropertySubsciptionInfo(string subscriber, string publisher, string propertyID, ICetEventable target)
        {
            this.subscriber = subscriber;
            this.propertyID = propertyID;
            this.publisher = publisher;
            this.target = target;
        }
        public string Subscriber
        {
            get
            {
                return subscriber;
            }
        }

        public string PropertyID
        {
            get
            {
                return propertyID;
            }
        }

        public string Publisher
        {
            get
            {
                return publisher;
            }
        }

        public ICetEventable Target
        {
            get
            {
                return target;
            }
        }
    }
}
