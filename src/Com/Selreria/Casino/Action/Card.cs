/*
 * Turns a two-character card name, a rank letter or digit followed by a suit letter, into rank,
 * score and suit values. Both constructors set name first and then call CardInfo, which parses it,
 * so name must already be set when that call runs.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;

namespace Com.Selreria.Casino.Action
{
    public class Card
    {
        // 문양
        public SUIT suit;

        // 숫자
        public int rank;
        // 점수
        public int score;

        // 정보
        public string name;
        public string cardSuit;
        public string cardRank;

        /// <summary>
        /// Keeps the name exactly as given; CardInfo matches its rank and suit letters without
        /// regard to case.
        /// </summary>
        public Card(string _card)
        {
            name = _card;
            CardInfo();
        }
        /// <summary>
        /// Builds the name from a rank number and a suit letter, e.g. ("H", 12) gives "QH" and
        /// ("S", 7) gives "7S".
        /// </summary>
        public Card(string _suit, int _rank)
        {
            string _rankKind = string.Empty;
            switch (_rank)
            {
                case 10:
                    _rankKind = "T" + _suit;
                    break;
                case 11:
                    _rankKind = "J" + _suit;
                    break;
                case 12:
                    _rankKind = "Q" + _suit;
                    break;
                case 13:
                    _rankKind = "K" + _suit;
                    break;
                case 1:
                    _rankKind = "A" + _suit;
                    break;
                default:
                    _rankKind = _rank.ToString() + _suit;
                    break;
            }
                    
            name = _rankKind;
            CardInfo();
                
        }

        /// <summary>
        /// Return String Card
        /// </summary>
        /// <param name="_rank">int</param>
        /// <returns></returns>
        public string GetInsertCard(int _rank)
        {
            // Returns the name of the card with the given rank in this card's suit, e.g. 11 on
            // "7D" gives "JD"; ranks outside 1 to 13 give "NONE".
            if (_rank < 1 || _rank > 13)
            {
                return "NONE";
            }

            string kind;
            switch (_rank)
            {
                case 1:
                    kind = "A";
                    break;
                case 10:
                    kind = "T";
                    break;
                case 11:
                    kind = "J";
                    break;
                case 12:
                    kind = "Q";
                    break;
                case 13:
                    kind = "K";
                    break;
                default:
                    kind = _rank.ToString();
                    break;

            }
            Card _tempCard = new Card(kind + cardSuit);
            return _tempCard.name;            
        }

        private void CardInfo()
        {
            // name needs at least two characters, or these Substring calls throw
            // ArgumentOutOfRangeException.
            cardRank = name.Substring(0, 1);
            cardSuit = name.Substring(1, 1);

            // Face cards score 10, and the ace ranks and scores 1, e.g. "QH" gives rank 12 and
            // score 10; digits go through Helper.ToNumber, so their rank equals their score.
            switch (cardRank.ToUpper())
            {
                case "T":
                    rank = 10;
                    score = 10;
                    break;
                case "J":
                    rank = 11;
                    score = 10;
                    break;
                case "Q":
                    rank = 12;
                    score = 10;
                    break;
                case "K":
                    rank = 13;
                    score = 10;
                    break;
                case "A":
                    rank = 1;
                    score = 1;
                    break;
                default:
                    rank = Helper.ToNumber<int>(cardRank);
                    score = Helper.ToNumber<int>(cardRank);
                    break;
            }

            // A suit letter other than S, D, H or C matches no case and leaves suit unchanged.
            switch (cardSuit.ToUpper())
            {
                case "S":
                    suit = SUIT.SPADE;
                    break;
                case "D":
                    suit = SUIT.DIAMOND;
                    break;
                case "H":
                    suit = SUIT.HEART;
                    break;
                case "C":
                    suit = SUIT.CLOVER;
                    break;
            }
        }
    }
}
