/*
 * A WebView subclass with no members of its own, so it behaves as WebView.
 */
using Xamarin.Forms;

namespace TalveLix
{
    public class MyWebView : WebView
    {
    }
}
