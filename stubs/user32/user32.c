/*
 * Stand-in for user32.dll's GetAsyncKeyState under Mono on X11.
 *
 * The program asks GetAsyncKeyState(Keys.F11) at start (licence entry) and
 * GetAsyncKeyState(Keys.ControlKey) when submitting (error dialog). Mono has no user32.dll, so
 * src/App.config maps "user32.dll" to this library (libuser32.so, built beside Resale.exe by
 * src/Resale.csproj). It reads the keyboard state of the X display in $DISPLAY with XQueryKeymap
 * and answers 0x8000 while one of the X keys of the asked Windows virtual-key code is held, else
 * 0 (also when no display can be opened or the code is not in the table below).
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>

struct vkmap { int vk; KeySym sym[2]; };

/* Windows virtual-key codes and their X keysyms (a small table of common keys). */
static const struct vkmap table[] = {
	{ 0x08, { XK_BackSpace, 0 } },
	{ 0x09, { XK_Tab, 0 } },
	{ 0x0D, { XK_Return, XK_KP_Enter } },
	{ 0x10, { XK_Shift_L, XK_Shift_R } },       /* VK_SHIFT */
	{ 0x11, { XK_Control_L, XK_Control_R } },   /* VK_CONTROL (Keys.ControlKey) */
	{ 0x12, { XK_Alt_L, XK_Alt_R } },           /* VK_MENU */
	{ 0x1B, { XK_Escape, 0 } },
	{ 0x20, { XK_space, 0 } },
	{ 0xA0, { XK_Shift_L, 0 } },
	{ 0xA1, { XK_Shift_R, 0 } },
	{ 0xA2, { XK_Control_L, 0 } },
	{ 0xA3, { XK_Control_R, 0 } },
	{ 0xA4, { XK_Alt_L, 0 } },
	{ 0xA5, { XK_Alt_R, 0 } },
};

static Display *display;

static int held(const char keys[32], KeySym sym)
{
	KeyCode code;
	if (sym == 0)
		return 0;
	code = XKeysymToKeycode(display, sym);
	return code != 0 && (keys[code / 8] & (1 << (code % 8))) != 0;
}

short GetAsyncKeyState(int vKey)
{
	char keys[32];
	KeySym sym[2] = { 0, 0 };
	unsigned i;

	if (vKey >= 0x70 && vKey <= 0x87) {         /* VK_F1 .. VK_F24 */
		sym[0] = XK_F1 + (vKey - 0x70);
	} else {
		for (i = 0; i < sizeof table / sizeof table[0]; i++) {
			if (table[i].vk == vKey) {
				sym[0] = table[i].sym[0];
				sym[1] = table[i].sym[1];
				break;
			}
		}
	}
	if (sym[0] == 0)
		return 0;
	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;
	XQueryKeymap(display, keys);
	return (held(keys, sym[0]) || held(keys, sym[1])) ? (short)0x8000 : 0;
}
