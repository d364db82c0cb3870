/*
 * Declares an empty internal class with no members or behavior.
 */
namespace SANAMSClient.Reports
{
    class clsResource
    {
    }
}
