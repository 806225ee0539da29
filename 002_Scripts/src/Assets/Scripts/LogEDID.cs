/*
 * For each ScreenInformation returned by EDIDUtil.GetEDID at Awake, converts the reported width
 * and height from centimetres to inches, computes the diagonal and logs it with the manufacturer
 * ID; the fields end up holding the last screen's values.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EDIDPull {
    public class LogEDID : MonoBehaviour {

        public float h;
        public float v;
        public float d;
        public string i;
        
        void Start ()
        {
        
        }

        void Update ()
        {
            
        }
            void Awake() {
            List<ScreenInformation> values = EDIDUtil.GetEDID();
            foreach (ScreenInformation value in values) {
                // Dividing by 2.54 converts centimetres to inches, e.g. 50.8 cm becomes 20.
                h = (float.Parse(value.HorizontalScreenSizeCM))/2.54f;
          

                v = (float.Parse(value.VerticalScreenSizeCM))/2.54f;
              
                
                // The diagonal comes from Pythagoras: 20 by 12 inches gives sqrt(544), about 23.3.
                d= Mathf.Sqrt(h*h+v*v);
                
                i = value.ManufacturerID;
               
                Debug.Log(i + ": " + h + " x " + v + " (" + d + ")");
          
            }
               
        }
    }
}
