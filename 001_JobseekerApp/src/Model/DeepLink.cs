/*
 * Pairs a deep-link Uri with its Source value in public fields.
 */
using System;
using static JobseekerApp.Model.Enums.DeepLinks;

namespace JobseekerApp.Model
{
    public class DeepLink
    {
        public Source Source;
        public Uri Deeplink;
    }
}
