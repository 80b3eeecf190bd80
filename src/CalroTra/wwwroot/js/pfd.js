// The PFD page's instruments: the airspeed and altitude tapes on the first canvas, the HSI on the second, drawn
// from the live values that site.js keeps (skyValues) and drawn again when one of them changes.
class PFD {
    // left, top: the airspeed tape's corner (the altitude tape mirrors it on the right); tapeWidth, tapeHeight: the
    // size of a tape; step: pixels per 10 kt and per 100 ft; hsiRadius: the compass card's radius;
    // headingSource: 0 shows the true heading, any other the magnetic one.
    constructor(speedAltSelector, hsiSelector, left, top, tapeWidth, tapeHeight, step, hsiRadius, headingSource) {
        this.speedAlt = $(speedAltSelector)[0];
        this.hsi = $(hsiSelector)[0];
        this.left = left;
        this.top = top;
        this.tapeWidth = tapeWidth;
        this.tapeHeight = tapeHeight;
        this.step = step;
        this.hsiRadius = hsiRadius;
        this.headingFunction = headingSource == 0 ? "indicators/heading" : "indicators/heading_mag";
        this.functions = ["indicators/airspeed", "indicators/altitude", "indicators/vs", this.headingFunction,
            "autopilot/ias_selected", "autopilot/altitude_selected", "autopilot/heading_selected", "indicators/obs"];
    }

    Init() {
        var self = this;
        $(document).on("skyFunction", function (e, name) {
            if (self.functions.indexOf(name) >= 0) {
                self.Draw();
            }
        });
        this.Draw();
    }

    value(name) {
        var v = parseFloat(skyValues[name]);
        return isNaN(v) ? 0 : v;
    }

    Draw() {
        var ctx = this.speedAlt.getContext("2d");
        var altX = this.speedAlt.width - this.left - this.tapeWidth;
        ctx.fillStyle = "#000";
        ctx.fillRect(0, 0, this.speedAlt.width, this.speedAlt.height);
        this.DrawTape(ctx, this.left, this.value("indicators/airspeed"), 10, this.value("autopilot/ias_selected"));
        this.DrawTape(ctx, altX, this.value("indicators/altitude"), 100, this.value("autopilot/altitude_selected"));

        ctx.font = "18px sans-serif";
        ctx.textBaseline = "middle";
        ctx.fillStyle = "#f0f";
        ctx.fillText(Math.round(this.value("autopilot/ias_selected")) + " KT", this.left, this.top - 16);
        ctx.fillText(Math.round(this.value("autopilot/altitude_selected")) + " FT", altX, this.top - 16);
        ctx.fillStyle = "#fff";
        ctx.fillText("VS " + Math.round(this.value("indicators/vs")), altX, this.top + this.tapeHeight + 18);

        this.DrawHSI();
    }

    // A tape centred on value: a tick every half label, a number every label (step pixels apart), the bug in magenta.
    DrawTape(ctx, x, value, label, bug) {
        var h = this.tapeHeight, w = this.tapeWidth, mid = this.top + h / 2, px = this.step / label;

        ctx.save();
        ctx.fillStyle = "#444";
        ctx.fillRect(x, this.top, w, h);
        ctx.beginPath();
        ctx.rect(x, this.top, w, h);
        ctx.clip();
        ctx.strokeStyle = ctx.fillStyle = "#fff";
        ctx.lineWidth = 2;
        ctx.font = "16px sans-serif";
        ctx.textBaseline = "middle";
        for (var v = Math.floor((value - h / 2 / px) / (label / 2)) * (label / 2); v <= value + h / 2 / px; v += label / 2) {
            var y = mid - (v - value) * px;
            ctx.beginPath();
            ctx.moveTo(x, y);
            ctx.lineTo(x + (v % label == 0 ? 14 : 7), y);
            ctx.stroke();
            if (v % label == 0) {
                ctx.fillText(v, x + 18, y);
            }
        }
        var by = Math.min(Math.max(mid - (bug - value) * px, this.top), this.top + h);
        ctx.fillStyle = "#f0f";
        ctx.fillRect(x + w - 8, by - 8, 8, 16);
        ctx.restore();

        ctx.fillStyle = "#000";
        ctx.fillRect(x, mid - 15, w, 30);
        ctx.strokeStyle = "#fff";
        ctx.strokeRect(x, mid - 15, w, 30);
        ctx.fillStyle = "#fff";
        ctx.font = "bold 20px sans-serif";
        ctx.textBaseline = "middle";
        ctx.fillText(Math.round(value), x + 6, mid);
    }

    // The compass card turns with the heading; the heading bug in magenta and the course arrow (OBS) in green.
    DrawHSI() {
        var c = this.hsi, ctx = c.getContext("2d"), r = this.hsiRadius, rad = Math.PI / 180;
        var hdg = this.value(this.headingFunction);
        var names = { 0: "N", 90: "E", 180: "S", 270: "W" };

        ctx.fillStyle = "#000";
        ctx.fillRect(0, 0, c.width, c.height);
        ctx.save();
        ctx.translate(c.width / 2, c.height / 2);
        ctx.strokeStyle = ctx.fillStyle = "#fff";
        ctx.lineWidth = 2;
        ctx.font = "18px sans-serif";
        ctx.textAlign = "center";
        ctx.textBaseline = "middle";

        ctx.save();
        ctx.rotate(-hdg * rad);
        for (var d = 0; d < 360; d += 5) {
            ctx.beginPath();
            ctx.moveTo(0, -r);
            ctx.lineTo(0, -r + (d % 10 == 0 ? 18 : 9));
            ctx.stroke();
            if (d % 30 == 0) {
                ctx.fillText(names[d] || d / 10, 0, -r + 34);
            }
            ctx.rotate(5 * rad);
        }
        ctx.restore();

        ctx.save();
        ctx.rotate((this.value("autopilot/heading_selected") - hdg) * rad);
        ctx.fillStyle = "#f0f";
        ctx.fillRect(-10, -r, 20, 10);
        ctx.restore();

        ctx.save();
        ctx.rotate((this.value("indicators/obs") - hdg) * rad);
        ctx.strokeStyle = ctx.fillStyle = "#0c0";
        ctx.lineWidth = 4;
        ctx.beginPath();
        ctx.moveTo(0, -r + 60);
        ctx.lineTo(0, r - 50);
        ctx.stroke();
        ctx.beginPath();
        ctx.moveTo(0, -r + 45);
        ctx.lineTo(-12, -r + 70);
        ctx.lineTo(12, -r + 70);
        ctx.fill();
        ctx.restore();

        ctx.beginPath();
        ctx.moveTo(-20, 0);
        ctx.lineTo(20, 0);
        ctx.moveTo(0, -12);
        ctx.lineTo(0, 20);
        ctx.stroke();
        ctx.beginPath();
        ctx.moveTo(0, -r + 2);
        ctx.lineTo(-8, -r - 8);
        ctx.lineTo(8, -r - 8);
        ctx.fill();
        ctx.restore();

        ctx.font = "bold 18px sans-serif";
        ctx.textBaseline = "middle";
        ctx.fillStyle = "#fff";
        ctx.fillText(("00" + Math.round(hdg) % 360).slice(-3) + "°", c.width / 2 - 20, 10);
        ctx.font = "18px sans-serif";
        ctx.fillStyle = "#f0f";
        ctx.fillText("HDG " + Math.round(this.value("autopilot/heading_selected")), 4, c.height - 14);
        ctx.fillStyle = "#0c0";
        ctx.fillText("CRS " + Math.round(this.value("indicators/obs")), c.width - 90, c.height - 14);
    }
}
