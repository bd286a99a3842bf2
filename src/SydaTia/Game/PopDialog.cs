/*
 * Speech bubble that picks a localized line by block type and destroys its own object three
 * seconds after Init.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PopDialog : MonoBehaviour
    {
        [SerializeField] private Text m_Content;

        public void Init(string blockType)
        {
            m_Content.text = GetContent(blockType);
            this.CallWithDelay(() =>
            {
                Destroy(gameObject);
            }, 3f);
            
        }

        private string GetContent(string blockType)
        {
            string streetContent1 = TDLanguageTable.Get("Dialogue_Street1");
            string streetContent2 = TDLanguageTable.Get("Dialogue_Street2");
            string blackMarketContent1 = TDLanguageTable.Get("Dialogue_BlackMarket1");
            string blackMarketContent2 = TDLanguageTable.Get("Dialogue_BlackMarket2");

            string content = "WaHoo";
            // Street and BlackMarket each pick one of two lines. Random.Range(0, 100) yields 0 to
            // 99, so rate > 50 selects the first line for 49 of the 100 values. Any other type
            // gets the fixed fallback text.
            if(blockType == "Street")
            {
                int rate = Random.Range(0, 100);
                content = rate > 50 ? streetContent1 : streetContent2;
            }
            else if(blockType == "BlackMarket")
            {
                int rate = Random.Range(0, 100);
                content = rate > 50 ? blackMarketContent1 : blackMarketContent2;
            }
            return content;
        }
    }    
}
